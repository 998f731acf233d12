/*
 * Integration tests that write rows through the dbll classes and then check the results of their
 * business rules and of the database procedures. Every key comes from Id(), so rows left by
 * earlier runs in the shared schema are unlikely to match a test's lookups. No test deletes its
 * rows afterwards. Visit() builds the visit rows most tests need. The procedure test calls each
 * procedure through DbHelper with an exec string, taking the database name from DbHelper.
 */
using System;
using System.Data;
using System.Linq;
using db;
using dbll;
using JDBGeneral;
using Newtonsoft.Json.Linq;
using Xunit;

namespace AppInterFace.Tests
{
    /// <summary>
    /// The business rules in dbll and the procedures, on MariaDB
    /// </summary>
    public class RuleTests
    {
        /// <summary>
        /// Returns "T" followed by the GUID's 32 hex digits without hyphens ("N" format), giving a
        /// 33-character key that is new on each call.
        /// </summary>
        private static string Id() { return "T" + Guid.NewGuid().ToString("N"); }

        /// <summary>
        /// Inserts one visit under user Y01, with unit and hospital D01 and status 0, and returns
        /// its new jzid. patientid and ghid may be null when the visit should be reachable only
        /// through other links.
        /// </summary>
        private static string Visit(string daid, string patientid, string ghid, DateTime jzrq)
        {
            string jzid = Id();
            bSjfybjjzjl.Add(new sj_fybj_jzjl { yhid = "Y01", jzid = jzid, daid = daid, patientid = patientid, ghid = ghid, jzrq = jzrq, jzyyid = "D01", dwid = "D01", zt = 0 });
            return jzid;
        }

        /// <summary>
        /// Two visits share a patient and a HIS registration but belong to different archives,
        /// dated two days ago and one day ago. A search by patient and registration alone picks the
        /// more recent visit. Naming a business table and an archive limits the candidates to that
        /// archive's visits.
        /// </summary>
        [Fact]
        public void JzjlSearch_FindsTheVisitOfTheHisIds_NarrowedToTheArchive()
        {
            loginCzy czy = TestWeb.Czy();
            string pid = Id(), reg = Id(), daA = Id(), daB = Id();
            string older = Visit(daA, pid, reg, DateTime.Now.AddDays(-2));
            string newer = Visit(daB, pid, reg, DateTime.Now.AddDays(-1));

            // Both visits match, so the search returns the one dated a day ago rather than the one
            // dated two days ago.
            Assert.Equal(newer, bSjfybjjzjl.jzjlSearch(czy, pid, reg, pid, "", "", "").jzid);
            // the number stands for the patient id; a business record's archive narrows the visits
            Assert.Equal(older, bSjfybjjzjl.jzjlSearch(czy, Id(), reg, pid, "sj_lasc_scdj", daA, daA).jzid);
            // A fresh registration id matches neither visit, so the result is null even though the
            // patient id is correct.
            Assert.Null(bSjfybjjzjl.jzjlSearch(czy, pid, Id(), pid, "", "", ""));
            // When the archive values match no visit, the search returns null and does not fall
            // back to the newest visit without the archive limit.
            Assert.Null(bSjfybjjzjl.jzjlSearch(czy, pid, reg, pid, "sj_lasc_scdj", "x", Id()));
        }

        [Fact]
        public void JzjlCreate_ReturnsTheFormsVisit_OrANewUnsavedOne_AndStoresTheForm()
        {
            // All three calls below reuse isNew, and each call reassigns it.
            bool isNew;
            // the visit the form's items were ordered in
            string sqdh = Id(), yzid = Id(), da = Id();
            // With null patient and registration, this visit can be found only through the chain
            // form, form item (yzid), order record (jzid).
            string byItems = Visit(da, null, null, DateTime.Now);
            bSjfybjyzjl.Add(new sj_fybj_yzjl { yhid = "Y01", yzid = yzid, jzid = byItems, dwid = "D01", zt = 0 });
            bSjfybjsqdmx.Add(new sj_fybj_sqdmx { yhid = "Y01", sqdh = sqdh, yzid = yzid });
            sj_fybj_sqd sqd = new sj_fybj_sqd { yhid = "Y01", sqdh = sqdh, daid = da, ksmc = "产科", dwid = "D01", zt = 0 };
            // The form itself is not saved yet, and the patient and registration arguments are
            // random, so only the item chain can lead to byItems.
            Assert.Equal(byItems, bSjfybjsqd.jzjlCreate(sqd, Id(), Id(), out isNew).jzid);
            Assert.False(isNew);
            // The form can be read back afterwards with its archive, so jzjlCreate stored it as
            // well as finding the visit.
            Assert.Equal(da, bSjfybjsqd.GetModel("Y01", sqdh).daid);

            // the archive's visit under the same HIS registration
            string reg = Id(), da2 = Id();
            string byReg = Visit(da2, "P", reg, DateTime.Now);
            // This form has no items, so patient "P" and registration reg are what match the visit
            // of archive da2.
            Assert.Equal(byReg, bSjfybjsqd.jzjlCreate(new sj_fybj_sqd { yhid = "Y01", sqdh = Id(), daid = da2, dwid = "D01" }, "P", reg, out isNew).jzid);
            Assert.False(isNew);

            // none: a default visit from the form, left for the caller to add
            sj_fybj_jzjl made = bSjfybjsqd.jzjlCreate(new sj_fybj_sqd { yhid = "Y01", sqdh = Id(), daid = da2, ksmc = "产科", dwid = "D01" }, "P", Id(), out isNew);
            // A fresh registration matches nothing, so isNew is true and the returned visit is
            // built from the form.
            Assert.True(isNew);
            Assert.Equal(da2, made.daid);
            Assert.Equal("D01", made.jzyyid);
            // The department name on the form reaches jzksmc.
            Assert.Equal("产科", made.jzksmc);
            // The built visit is not in the table, so adding it is left to the caller.
            Assert.Null(bSjfybjjzjl.GetModel("Y01", made.jzid));
        }

        /// <summary>
        /// Each factor is a catalogue code that carries a colour. Each callback adds one factor to
        /// the woman's case and keeps the case's top colour at the highest colour seen so far. In
        /// this test the ranking is yellow, then orange, then red.
        /// </summary>
        [Fact]
        public void GwycfGwysAddCallBack_OpensACase_RaisesItsColourButNeverLowersIt()
        {
            loginCzy czy = TestWeb.Czy();
            string yellow = Id(), orange = Id(), red = Id(), ycfid = Id();
            // Creates three catalogue entries, one per colour, under random codes so that other
            // runs' catalogue rows do not interfere.
            foreach (string[] f in new[] { new[] { yellow, "yellow" }, new[] { orange, "orange" }, new[] { red, "red" } })
            {
                bDmxtglycfgwys.Add(new dm_xtgl_ycf_gwys { yhid = "Y01", dm = f[0], mc = "因素" + f[1], ys = f[1], jb = "A" });
            }

            // An empty case id together with a ycfid that has no case opens a new case.
            bSjycfgwycf.gwycfGwysAddCallBack(czy, ycfid, "", orange);
            sj_ycf_gwycf gw = bSjycfgwycf.GetModelFilter("Y01", " and ycfid='" + ycfid + "'").Single();
            Assert.Equal("orange", gw.topcolor);
            // The new case starts with gwja false.
            Assert.False(gw.gwja);

            bSjycfgwycf.gwycfGwysAddCallBack(czy, ycfid, gw.gwycfid, yellow);
            // Yellow ranks below orange, so the top colour stays orange.
            Assert.Equal("orange", bSjycfgwycf.GetModel("Y01", gw.gwycfid).topcolor);
            bSjycfgwycf.gwycfGwysAddCallBack(czy, ycfid, gw.gwycfid, red);
            Assert.Equal("red", bSjycfgwycf.GetModel("Y01", gw.gwycfid).topcolor);
            // a factor already in the case and a code not in the catalogue add nothing
            bSjycfgwycf.gwycfGwysAddCallBack(czy, ycfid, gw.gwycfid, red);
            bSjycfgwycf.gwycfGwysAddCallBack(czy, ycfid, gw.gwycfid, Id());

            // Adding red again and adding the unknown code did not open a second case.
            Assert.Single(bSjycfgwycf.GetModelFilter("Y01", " and ycfid='" + ycfid + "'"));
            // Factor rows store the catalogue name, not the code. Exactly three names means the
            // repeated factor and the unknown code added no rows.
            Assert.Equal(new[] { "因素orange", "因素red", "因素yellow" },
                bSjycfgwycfgwys.GetModelFilter("Y01", " and gwycfid='" + gw.gwycfid + "'").Select(m => m.gwys).OrderBy(s => s).ToArray());
        }

        /// <summary>
        /// Each procedure is called by a name prefixed with the database name held in DbHelper,
        /// with quoted positional arguments. Its effect is then read back through dbll.
        /// </summary>
        [Fact]
        public void Procedures_RunThroughExecAsTheCallersWriteThem()
        {
            // proc_his_writeBack_finish: the write-back is taken
            string backid = Id();
            // GetState starts false, so the assert below shows that the procedure set it.
            bSjhiswriteback.Add(new sj_his_writeback { yhid = "Y01", sjid = backid, dwid = "D01", GetState = false, zt = 0 });
            DbHelper.ExecuteSql("exec " + DbHelper._HIS + ".dbo.proc_his_writeBack_finish 'Y01','" + backid + "','D01'");
            Assert.True(bSjhiswriteback.GetModel("Y01", backid).GetState);

            // proc_messageSend_writeBack: the notice is sent
            string yyid = Id();
            // send starts false for the same reason.
            bSjfybjyytz.Add(new sj_fybj_yytz { yhid = "Y01", yyid = yyid, send = false, dwid = "D01", zt = 0 });
            // The arguments are the notice id and the name of the table that holds the notice.
            DbHelper.ExecuteSql("exec " + DbHelper._WS + ".dbo.proc_messageSend_writeBack '" + yyid + "','sj_fybj_yytz'");
            Assert.True(bSjfybjyytz.GetModel("Y01", yyid).send);

            // proc_fybj_free_personInfo: the archive's woman
            string ycfid = Id(), gwycfid = Id();
            // The base record supplies name, age, marital status and birth date, but it sets no
            // sex field.
            bSjycfjbzl.Add(new sj_ycf_jbzl { yhid = "Y01", ycfid = ycfid, grid = "G" + ycfid, xm = "王芳", nl = 31, hyzk = "已婚", jtzz_dqfhmc = "城关镇", csrq = new DateTime(1993, 5, 1), ckdj = false, ja = false, dwid = "D01", zt = 0 });
            // Single() requires exactly one row for this ycfid.
            JObject person = (JObject)DbHelper.QueryArr("exec " + DbHelper._FN + ".dbo.proc_fybj_free_personInfo '204','K01','" + ycfid + "','',''").Single();
            Assert.Equal("王芳", person["xm"].ToString());
            // The sex column is filled by the procedure, because the record never set it.
            Assert.Equal("女", person["xb"].ToString());
            Assert.Equal("31", person["nl"].ToString());
            Assert.Equal("已婚", person["hyzt"].ToString());
            // ksid echoes the second argument.
            Assert.Equal("K01", person["ksid"].ToString());

            // proc_fyjk_szzcdata: the unit's cases and their string parameters
            bSjycfgwycf.Add(new sj_ycf_gwycf { yhid = "Y01", gwycfid = gwycfid, ycfid = ycfid, gwja = false, dwid = "D01", zt = 0 });
            // Adds one risk factor to the case. It is expected to appear in the 'params' result
            // under code zd.
            bSjycfgwycfgwys.Add(new sj_ycf_gwycf_gwys { yhid = "Y01", gwycfysid = Id(), gwycfid = gwycfid, gwys = "妊娠期糖尿病", dwid = "D01", zt = 0 });
            // The 'gaxx' result set names its key column gaid and fills it with the ycfid.
            // Single() shows there is one row for this woman.
            DataRow ga = DbHelper.Query("exec " + DbHelper._WX + ".dbo.proc_fyjk_szzcdata 'gaxx','Y01','D01'").Tables[0].Select("gaid='" + ycfid + "'").Single();
            // None of the seeded rows sets tsrq.
            Assert.Equal("孕妇", ga["tsrq"].ToString());
            Assert.Equal("G" + ycfid, ga["grid"].ToString());
            DataTable pars = DbHelper.Query("exec " + DbHelper._WX + ".dbo.proc_fyjk_szzcdata 'params','Y01','D01'").Tables[0];
            Assert.Equal("妊娠期糖尿病", pars.Select("gaid='" + ycfid + "' and code='zd'").Single()["value"]);
            // The value column comes back typed as string.
            Assert.Equal(typeof(string), pars.Columns["value"].DataType);
        }
    }
}
