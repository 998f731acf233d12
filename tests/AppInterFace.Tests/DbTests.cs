/*
 * Writes rows to a live database under fresh ids and reads them back through raw SQL and the dbll
 * model classes. Rows go in with Add or with an ExecuteSqlTran list, and come back through
 * QueryArr, GetSingle, GetModel or GetModelFilter. The checks cover how unset model fields become
 * NULL and return as DefaultValue sentinels, how a caller's where fragment is appended, and that a
 * transaction with a failing statement keeps none of its statements.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using db;
using dbll;
using eroStandComm;
using JDBGeneral;
using Newtonsoft.Json.Linq;
using Xunit;

namespace AppInterFace.Tests
{
    /// <summary>
    /// DbHelper and dbll on MariaDB through the SQL Server stand-in
    /// </summary>
    public class DbTests
    {
        /// <summary>
        /// Returns "T" plus a Guid in format N (32 hex digits, no dashes), so 33 characters; each
        /// call's rows can be picked out by this key alone.
        /// </summary>
        private static string Id() { return "T" + Guid.NewGuid().ToString("N"); }

        /// <summary>
        /// Builds a three-part T-SQL name from the database name in DbHelper._FN and the dbo
        /// schema, e.g. "x" becomes _FN + ".dbo.x".
        /// </summary>
        private static string Fn(string table) { return DbHelper._FN + ".dbo." + table; }

        [Fact]
        public void Model_RoundTrip_SentinelsAreNull()
        {
            string ckid = Id();
            // tpmc_sl, ysqk_h_liang, fmsj and last_modified are left unset. zt is set to 0 so that
            // a real zero can later be told apart from the int sentinel.
            sj_ycf_ck_fmdj m = new sj_ycf_ck_fmdj { yhid = "Y01", ckid = ckid, dwid = "D01", fmyz2 = 38, ysqk_q_liang = 12.5m, tpmc = true, zt = 0 };
            Assert.True(bSjycfckfmdj.Add(m));

            // unset byte, decimal, DateTime are NULL in the row
            JObject row = (JObject)DbHelper.QueryArr("select fmyz2, tpmc_sl, ysqk_q_liang, ysqk_h_liang, fmsj, zt from " + Fn("sj_ycf_ck_fmdj") + " where ckid='" + ckid + "'").Single();
            // QueryArr gives numeric columns as JSON numbers, so the casts read them directly and
            // 12.5 keeps its fraction.
            Assert.Equal(38, (int)row["fmyz2"]);
            Assert.Equal(JTokenType.Null, row["tpmc_sl"].Type);
            Assert.Equal(12.5m, (decimal)row["ysqk_q_liang"]);
            Assert.Equal(JTokenType.Null, row["ysqk_h_liang"].Type);
            Assert.Equal(JTokenType.Null, row["fmsj"].Type);

            // and read back as the sentinels; a sentinel written by Update makes the column NULL again
            sj_ycf_ck_fmdj back = bSjycfckfmdj.GetModel("Y01", ckid);
            // GetModel turns each NULL column back into its type's DefaultValue sentinel.
            // last_modified was never given a value, so it also reads as the null-date sentinel.
            Assert.Equal(DefaultValue.DefaultValueForByte, back.tpmc_sl);
            Assert.Equal(DefaultValue.DefaultValueForDecimal, back.ysqk_h_liang);
            Assert.Equal(DefaultValue.DefaultValueForNullDate, back.fmsj);
            Assert.Equal(DefaultValue.DefaultValueForNullDate, back.last_modified);
            Assert.True(back.tpmc);
            Assert.Equal(0, back.zt);
            // Putting the byte and int sentinels into fields is how a caller clears those columns
            // through Update.
            back.fmyz2 = DefaultValue.DefaultValueForByte;
            back.zt = DefaultValue.DefaultValueForInt;
            Assert.True(bSjycfckfmdj.Update(back));
            Assert.Null(DbHelper.GetSingle("select fmyz2 from " + Fn("sj_ycf_ck_fmdj") + " where ckid='" + ckid + "'"));
            // GetSingle gives null both for a NULL value and for a missing row. This GetModel call
            // shows the row still exists and that zt now reads as the int sentinel rather than 0.
            Assert.Equal(DefaultValue.DefaultValueForInt, bSjycfckfmdj.GetModel("Y01", ckid).zt);
        }

        [Fact]
        public void GetModelFilter_AppendsTheCallersFragments()
        {
            // BZ_IO_WriteBack's duplicate check and LisWriteSave's "order by last_modified desc"
            string patient = Id();
            DateTime now = DateTime.Now;
            string[] types = { "LIS", "PRE", "PACS" };
            // last_modified is set one minute apart per type: LIS at now, PRE at +1 and PACS at
            // +2. Descending order by that column must therefore give PACS, PRE, LIS.
            for (int i = 0; i < types.Length; i++)
            {
                string dataType = types[i];
                Assert.True(bSjhiswriteback.Add(new sj_his_writeback
                {
                    yhid = "Y01", sjid = dataType + patient, dwid = "D01", PatientID = patient, RegisterId = "R1", KeyValue = "K1",
                    DataType = dataType, zt = 0, last_modified = now.AddMinutes(i)
                }));
            }
            // The fragment is added after the method's own yhid filter, so it must start with "
            // and". A trailing "order by" passes through, which is how callers sort the list.
            List<sj_his_writeback> one = bSjhiswriteback.GetModelFilter("Y01", " and dwid='D01' and PatientID='" + patient + "' and RegisterId='R1' and KeyValue='K1' and DataType='PACS'");
            Assert.Equal("PACS" + patient, one.Single().sjid);
            List<sj_his_writeback> ordered = bSjhiswriteback.GetModelFilter("Y01", " and yhid='Y01' and PatientID='" + patient + "' order by last_modified desc");
            Assert.Equal(new[] { "PACS", "PRE", "LIS" }, ordered.Select(o => o.DataType));
            // A doubled quote is SQL's escape for one quote, so this looks for a DataType
            // containing an apostrophe and finds none instead of breaking the statement.
            Assert.Empty(bSjhiswriteback.GetModelFilter("Y01", " and PatientID='" + patient + "' and DataType='O''Brien'"));
            // The first argument filters by yhid. The same patient under Y02 gives an empty list,
            // not null.
            Assert.Empty(bSjhiswriteback.GetModelFilter("Y02", " and PatientID='" + patient + "'"));
        }

        [Fact]
        public void ExecuteSqlTran_MixesCommandsAndSql_AndAFailureLeavesNothing()
        {
            // LisWriteSave's list: AddSql, UpdateSql and WrieteRzSql commands, here with a plain SQL string
            string hyid = Id();
            sj_fybj_yzjl_hyjc_mx a = new sj_fybj_yzjl_hyjc_mx { yhid = "Y01", sjid = hyid + "a", hyid = hyid, xmmc = "血红蛋白", jg = "120", dwid = "D01", zt = 0 };
            // The items run in list order inside one transaction. The plain update finds its row
            // only because the AddSql insert ahead of it ran first.
            ArrayList list = new ArrayList
            {
                bSjfybjyzjlhyjcmx.AddSql(a),
                bRzsjfybjyzjlhyjcmx.WrieteRzSql(a, TestWeb.Czy(), "add", "化验指标新增"),
                "update " + Fn("sj_fybj_yzjl_hyjc_mx") + " set pj='↑' where sjid='" + hyid + "a'"
            };
            // Three one-row statements give 3. An empty list runs nothing and gives 0 without
            // throwing.
            Assert.Equal(3, DbHelper.ExecuteSqlTran(list));
            Assert.Equal(0, DbHelper.ExecuteSqlTran(new ArrayList()));
            Assert.Equal("↑", bSjfybjyzjlhyjcmx.GetModel("Y01", hyid + "a").pj);
            // The audit row carries the operator id and name from TestWeb.Czy(), the action and
            // note passed to WrieteRzSql, the xmmc copied from the model, and a time in czsj.
            JObject rz = (JObject)DbHelper.QueryArr("select czyid, czyxm, czlx, czsm, xmmc, czsj from " + Fn("rz_sj_fybj_yzjl_hyjc_mx") + " where hyid='" + hyid + "'").Single();
            Assert.Equal("R01|张医生|add|化验指标新增|血红蛋白", string.Join("|", rz["czyid"], rz["czyxm"], rz["czlx"], rz["czsm"], rz["xmmc"]));
            Assert.NotEqual(JTokenType.Null, rz["czsj"].Type);

            // the third item fails (its key exists): the first two are not kept
            a.jg = "99";
            // b is a new key and UpdateSql(a) would change jg to 99. AddSql(a) repeats a key that
            // already exists, so that insert throws.
            sj_fybj_yzjl_hyjc_mx b = new sj_fybj_yzjl_hyjc_mx { yhid = "Y01", sjid = hyid + "b", hyid = hyid, dwid = "D01" };
            ArrayList failing = new ArrayList { bSjfybjyzjlhyjcmx.AddSql(b), bSjfybjyzjlhyjcmx.UpdateSql(a), bSjfybjyzjlhyjcmx.AddSql(a) };
            Assert.ThrowsAny<Exception>(() => DbHelper.ExecuteSqlTran(failing));
            Assert.Null(bSjfybjyzjlhyjcmx.GetModel("Y01", hyid + "b"));
            // jg still being 120 rather than 99 shows the middle update was rolled back as well,
            // not only the insert of b.
            Assert.Equal("120", bSjfybjyzjlhyjcmx.GetModel("Y01", hyid + "a").jg);
        }

        [Fact]
        public void GetSingle_NullForNoRowOrNull_QueryArr_NamesAsWritten()
        {
            string sqdh = Id();
            Assert.True(bSjfybjsqd.Add(new sj_fybj_sqd { yhid = "Y01", sqdh = sqdh, dybid = "DYB1", dwid = "D01", zt = 0 }));
            // the callers' T-SQL: select top 1, MAX(CONVERT(bigint,...))
            Assert.Equal("DYB1", DbHelper.GetSingle("select top 1 dybid from " + Fn("sj_fybj_sqd") + " where sqdh='" + sqdh + "' and zt=0 "));
            Assert.Null(DbHelper.GetSingle("select top 1 dybid from " + Fn("sj_fybj_sqd") + " where sqdh='none" + sqdh + "' and zt=0 "));
            // daid was never set on this row, so the column is NULL and GetSingle gives null, the
            // same as when no row matches.
            Assert.Null(DbHelper.GetSingle("select top 1 daid from " + Fn("sj_fybj_sqd") + " where sqdh='" + sqdh + "'"));
            // MAX over no matching rows still returns one row holding NULL, which GetSingle also
            // reports as null.
            Assert.Null(DbHelper.GetSingle("select MAX(CONVERT(bigint,yzdh)) as num from " + Fn("sj_fybj_yzjl") + " where yzdh like '" + sqdh + "%'"));

            // IfsGwysWrite's insert (16 values, no column list) read back as PatienLHInfoWriteModel reads it
            string patient = Id();
            // The 16 values are given without a column list, so they depend on the table's column
            // order. The first value strips the dashes from newid() to make a 32-character key,
            // and getdate() supplies both time values.
            DbHelper.ExecuteSql("insert into " + DbHelper._HIS + ".dbo.sj_his_writegwys values (replace(newid(),'-',''),'" + patient +
                "','王某','110101199001011234','K1','Z1','YCF1','GW1','G01','Y01','D01','DOC1','李医生',getdate(),0,getdate())");
            JObject gwys = (JObject)DbHelper.QueryArr("select * from " + DbHelper._HIS + ".dbo.sj_his_writegwys where patientId='" + patient + "' and dwid='D01' and zt=0").Single();
            Assert.Equal("G01", gwys["ysdm"].ToString());
            // Only the date part is compared, so the time of day at which the test runs does not
            // matter.
            Assert.Equal(DateTime.Now.Date, Convert.ToDateTime(gwys["writeTime"].ToString()).Date);
            Assert.Equal(32, gwys["sjid"].ToString().Length);
            JObject named = (JObject)DbHelper.QueryArr("select patientName as PatientName, doctorName as DepartMent, count(*) as Num from " + DbHelper._HIS + ".dbo.sj_his_writegwys where patientId='" + patient + "' group by patientName, doctorName").Single();
            // Each property takes its alias exactly as written, with case and select order kept,
            // which callers that read PatientName or Num depend on.
            Assert.Equal(new[] { "PatientName", "DepartMent", "Num" }, named.Properties().Select(p => p.Name));
            // No match gives an empty array rather than null.
            Assert.Empty(DbHelper.QueryArr("select * from " + DbHelper._HIS + ".dbo.sj_his_writegwys where patientId='none'"));

            // WriteExcption stores its row with no operator (it runs in catch blocks and tasks)
            string method = Id();
            // A null operator still stores a row, and yhid then holds a fixed placeholder value.
            // The exception message contains both quote characters and is still written.
            bRzexcption.WriteExcption(method, new InvalidOperationException("坏\"数据'"), null);
            Assert.Equal("无", DbHelper.GetSingle("select yhid from " + Fn("rz_excption") + " where method='" + method + "'"));
        }
    }
}
