/*
 * Exercises BzInterFace end to end against a seeded database. Most tests create rows under ids
 * from NewId, either through the b… data classes or through raw inserts. Each then calls one
 * endpoint, through TestWeb.Call or directly, and reads the stored rows back filtered on those
 * ids. Discharges are posted as a JSON array after one write-back row per distinct item is
 * registered. The tests then check the archive, delivery, child, Apgar, high-risk and follow-up
 * rows that result. Outgoing HIS calls are checked in the request log: TestWeb.LogLines marks a
 * start and TestWeb.Received reads what came after. NotConfigured gives the operator a unit with
 * no interface settings, so the same calls can be checked for their empty answers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;
using db;
using dbll;
using static AppInterFace.Tests.TestWeb;
using JDBGeneral;

namespace AppInterFace.Tests
{
    public class ArchiveJobTests
    {
        /// <summary>
        /// Adds one row as a one-command transaction, for tables with no data class used here. The
        /// table is named as DbHelper._FN + ".dbo." + table, a three-part T-SQL name, and the
        /// columns come from the anonymous object's properties.
        /// </summary>
        private static void Insert(string table, object row)
        {
            DbHelper.ExecuteSqlTran(new ArrayList { DalModel.InsertCommand(DbHelper._FN + ".dbo." + table, DalModel.Values(row)) });
        }

        /// <summary>
        /// Takes the operator from TestWeb.Czy and moves it to unit "D-none". The tests below
        /// expect no HIS request and an empty or "not found" answer for that unit.
        /// </summary>
        private static loginCzy NotConfigured()
        {
            loginCzy czy = TestWeb.Czy();
            czy.dwid = "D-none";
            return czy;
        }

        /// <summary>
        /// An obstetric archive of the seed unit with its HIS card
        /// </summary>
        private static sj_ycf_jbzl Archive(string id, DateTime jdrq)
        {
            // The ID number is "1101011990" plus the first 8 characters of id, 18 characters in
            // all, so each test's woman gets her own. mcyj lies 200 days before jdrq.
            sj_ycf_jbzl a = new sj_ycf_jbzl { yhid = "Y01", ycfid = "YCF" + id, ycfbh = "NO" + id, grid = "G" + id, kxxid = "KX" + id, xm = "孕妇" + id,
                sfz_hm = "1101011990" + id.Substring(0, 8), jdrq = jdrq, jdyyid = "D01", jdyy = "测试妇幼保健院", mcyj = jdrq.AddDays(-200), csrq = new DateTime(1990, 1, 1), dwid = "D01", zt = 0 };
            bSjycfjbzl.Add(a);
            // The card row links kxxid to patientid "P"+id. Discharge and PatienCrmExsit refer to
            // the woman by that patient id.
            bSjfybjkxx.Add(new sj_fybj_kxx { yhid = "Y01", kxxid = "KX" + id, dwid = "D01", grid = "G" + id, patientid = "P" + id, zt = 0 });
            return a;
        }

        /// <summary>
        /// A factor of the catalogue and one written by the hospital for the patient (rows read in sjid order)
        /// </summary>
        private static void HisFactor(string id, string n, string colour)
        {
            // The catalogue code "GW"+id+n carries level n and the given colour. The written row
            // points at that code for patient "P"+id, so a later discharge of that patient finds
            // the factor.
            bDmxtglycfgwys.Add(new dm_xtgl_ycf_gwys { yhid = "Y01", dm = "GW" + id + n, mc = colour + "因素", jb = n, pf = "5", ys = colour });
            Insert("sj_his_writegwys", new { sjid = "W" + id + n, patientId = "P" + id, ysdm = "GW" + id + n, yhid = "Y01", dwid = "D01", writeTime = DateTime.Now, zt = 0 });
        }

        /// <summary>
        /// One discharge as the hospital sends it, twins with their Apgar scores
        /// </summary>
        private static JObject Discharge(string id, string idCard, DateTime fmsj)
        {
            // Every listed key is present as an empty string. Only the fields set after this loop
            // carry values.
            JObject o = new JObject();
            foreach (string k in "no phone marriageState contactsName contactsRelations beHosNumber criticalInfo patientSource bedNumber beHosDiagnosis beHosWay bedDoctor ResponsibleNurse".Split(' '))
            {
                o[k] = "";
            }
            o["keyValue"] = "KV" + id; o["backid"] = "BK" + id; o["yhid"] = "Y01"; o["dwid"] = "D01";
            o["idCard"] = idCard; o["patientId"] = "P" + id; o["patientName"] = "产妇" + id; o["no"] = "MZ" + id;
            // Times are sent as "yyyy-MM-dd HH:mm:ss" strings. Admission is one day before
            // delivery, and leaveHospitalTime below is three days after it.
            o["fmsj"] = fmsj.ToString("yyyy-MM-dd HH:mm:ss"); o["beHosDate"] = fmsj.AddDays(-1).ToString("yyyy-MM-dd HH:mm:ss");
            o["fmfs"] = "阴道自然分娩"; o["fmyz"] = "39+3"; o["fmyz2"] = 39; o["st"] = 0; o["sc"] = 2; o["sw"] = 0;
            o["leaveHosInfo"] = new JObject { ["leaveHospitalTime"] = fmsj.AddDays(3).ToString("yyyy-MM-dd HH:mm:ss"), ["dischargeDiagnosis"] = "足月顺产", ["noticeInfo"] = "产后42天复查" };
            o["procList"] = new JArray(new JObject { ["procName"] = "第一产程", ["beginDate"] = fmsj.AddHours(-8).ToString("yyyy-MM-dd HH:mm:ss"), ["proState"] = "", ["createDoc"] = "" });
            o["deliver"] = new JObject { ["chilrenNumber"] = "2", ["deliveryWay"] = "阴道自然分娩", ["mazaNumber"] = 1 };
            JArray children = new JArray(), apgar = new JArray();
            for (int i = 1; i <= 2; i++)
            {
                JObject child = new JObject();
                foreach (string k in ("birthTime healtState cry breath eyes eyesInfo ear earInfo nose noseInfo lip lipInfo tongue tongueInfo oralCavity oralCavityInfo neck neckInfo limb limbInfo " +
                    "anus anusInfo genitals genitalsInfo aroundNeck umbilicalCord umbilicalCordAttach umbilicalCordTubercle umbilicalCordProlapse meconium clavicleFracture eyedrop protector asphyxia bcg hbig referral").Split(' '))
                {
                    child[k] = "";
                }
                child["childrenId"] = "ET" + id + i; child["childrenName"] = "产妇" + id + "之子" + i; child["birthOutcome"] = "活产";
                children.Add(child);
                // The five scores other than pfsj add up to 2+2+2+1+1 = 8, the zf the first test
                // expects for the second child.
                apgar.Add(new JObject { ["childrenId"] = "ET" + id + i, ["pfsj"] = "1", ["heartRate"] = "2", ["breath"] = "2", ["reaction"] = "2", ["muscleTension"] = "1", ["skin"] = "1" });
            }
            o["childrenList"] = children;
            o["apgarList"] = apgar;
            return o;
        }

        /// <summary>
        /// Distinct compares the JObjects by reference, so an item passed twice gets one write-back
        /// row but is still posted twice in the array. Each row starts with GetState false, and the
        /// tests expect it true after a successful post.
        /// </summary>
        private static string PostDischarges(params JObject[] items)
        {
            foreach (JObject item in items.Distinct())
            {
                bSjhiswriteback.Add(new sj_his_writeback { yhid = "Y01", sjid = (string)item["backid"], dwid = "D01", GetState = false, zt = 0 });
            }
            // The batch is sent as a JSON array in the request body; the returned string is the
            // endpoint's JSON answer.
            return TestWeb.Call("PatienLHInfoWrite", null, new JArray(items).ToString(), "application/json");
        }

        [Fact]
        public void PatienLHInfoWrite_WritesEachNewWomansArchives_AndNotTwice()
        {
            // Only woman a gets written risk factors, so only a should end up with a high-risk
            // case.
            string a = NewId(), b = NewId();
            DateTime fmsj = DateTime.Today.AddDays(-3).AddHours(10);
            HisFactor(a, "1", "red");
            HisFactor(a, "2", "yellow");
            // The two ID numbers differ in their fourth-to-last digit of the fixed part ("1990"
            // against "1991") and in the id prefix.
            JObject itemA = Discharge(a, "1101011990" + a.Substring(0, 8), fmsj), itemB = Discharge(b, "1101011991" + b.Substring(0, 8), fmsj);

            // itemA is posted twice in one batch; the Single calls below require that it still
            // yields one archive.
            JObject answer = JObject.Parse(PostDischarges(itemA, itemB, itemA));

            Assert.Equal("200", (string)answer["statusCode"]);
            sj_ycf_jbzl jbzl = bSjycfjbzl.GetModelFilter("Y01", " and sfz_hm='" + itemA["idCard"] + "'").Single();
            Assert.True(jbzl.ckdj && jbzl.gwycf);
            Assert.Equal(fmsj, jbzl.ckdj_fmrq);
            Assert.Equal("产妇" + a, bSjfybjgrxx.GetModel("Y01", jbzl.grid).xm);
            Assert.Equal("MZ" + a, bSjfybjkxx.GetModel("Y01", jbzl.kxxid, "D01").kh);
            sj_ycf_gwycf gwycf = bSjycfgwycf.GetModelFilter("Y01", " and ycfid='" + jbzl.ycfid + "'").Single();
            // The red and yellow factors together give a red case at "高风险".
            Assert.Equal("red", gwycf.topcolor);
            Assert.Equal("高风险", gwycf.gwjb);
            // Both written factors are attached to the new case.
            Assert.Equal(2, bSjycfgwycfgwys.GetModelFilter("Y01", " and gwycfid='" + gwycf.gwycfid + "'").Count);
            sj_ycf_ck_rydj rydj = bSjycfckrydj.GetModelFilter("Y01", " and daid='" + jbzl.ycfid + "'").Single();
            Assert.Equal("足月顺产", rydj.cy_zd);
            Assert.Equal("产后42天复查", rydj.cy_yz);
            // The stay record keeps the item's keyValue as zyh.
            Assert.Equal("KV" + a, bSjfybjzzjl.GetModel("Y01", rydj.dybid).zyh);
            Assert.NotNull(bSjycfckfmdj.GetModel("Y01", rydj.ckid));
            Assert.Equal(new[] { "ET" + a + "1", "ET" + a + "2" }, bSjycfckxsedj.GetModelFilter("Y01", " and ckid='" + rydj.ckid + "' order by tc").Select(x => x.etid));
            Assert.Equal(8, bSjycfckxsedjaspf.GetModelFilter("Y01", " and etid='ET" + a + "2'").Single().zf);
            sj_fybj_yytz yytz = bSjfybjyytz.GetModelFilter("Y01", " and daid='" + jbzl.ycfid + "'").Single();
            // The follow-up appointment is due 42 days after delivery.
            Assert.Equal(fmsj.AddDays(42), yytz.yyrq);
            Assert.Contains("到测试妇幼保健院产科门诊", yytz.yylr);
            sj_ycf_jbzl jbzlB = bSjycfjbzl.GetModelFilter("Y01", " and sfz_hm='" + itemB["idCard"] + "'").Single();
            // Woman b had no written factors, so no high-risk case exists for her.
            Assert.Empty(bSjycfgwycf.GetModelFilter("Y01", " and ycfid='" + jbzlB.ycfid + "'"));
            Assert.True(bSjhiswriteback.GetModel("Y01", "BK" + a).GetState && bSjhiswriteback.GetModel("Y01", "BK" + b).GetState);

            // sent again with a new write-back: only the write-back is finished
            itemA["keyValue"] = "KV2" + a;
            itemA["backid"] = "BK2" + a;
            Assert.Equal("200", (string)JObject.Parse(PostDischarges(itemA))["statusCode"]);
            Assert.Single(bSjycfjbzl.GetModelFilter("Y01", " and sfz_hm='" + itemA["idCard"] + "'"));
            Assert.Single(bSjycfckrydj.GetModelFilter("Y01", " and daid='" + jbzl.ycfid + "'"));
            Assert.True(bSjhiswriteback.GetModel("Y01", "BK2" + a).GetState);

            // a batch that fails part way is not answered as a success
            string c = NewId();
            // Its card ids come from a fresh NewId, while its ID number is built from c's prefix
            // with "1993".
            JObject noDelivery = Discharge(NewId(), "1101011993" + c.Substring(0, 8), fmsj);
            noDelivery["fmsj"] = "";
            Assert.Equal("400", (string)JObject.Parse(PostDischarges(Discharge(c, "1101011992" + c.Substring(0, 8), fmsj), noDelivery))["statusCode"]);
        }

        [Fact]
        public void PatienLHInfoWrite_ExistingCase_FactorsOnlyRaiseItsColour_AndPrenatalDiagnosisGetsAFollowUp()
        {
            string id = NewId();
            DateTime fmsj = DateTime.Today.AddDays(-2).AddHours(9);
            // The archive was opened 30 days before the delivery.
            sj_ycf_jbzl archive = Archive(id, fmsj.AddDays(-30));
            // The existing case is already red at "高风险", so the lower orange and yellow factors
            // must leave both values unchanged.
            bSjycfgwycf.Add(new sj_ycf_gwycf { yhid = "Y01", gwycfid = "GWC" + id, ycfid = archive.ycfid, topcolor = "red", gwjb = "高风险", gwja = false, dwid = "D01", zt = 0 });
            // A cscz row with zdlb "产前诊断" is what the test expects to add a second follow-up.
            bSjycfcscz.Add(new sj_ycf_cscz { yhid = "Y01", ycfid = archive.ycfid, zdlb = "产前诊断" });
            HisFactor(id, "1", "orange");
            HisFactor(id, "2", "yellow");

            Assert.Equal("200", (string)JObject.Parse(PostDischarges(Discharge(id, archive.sfz_hm, fmsj)))["statusCode"]);

            sj_ycf_jbzl jbzl = bSjycfjbzl.GetModel("Y01", archive.ycfid);
            // After the discharge the archive is marked delivered and high-risk, and ycfsw stays
            // false.
            Assert.True(jbzl.ckdj && jbzl.gwycf && !jbzl.ycfsw);
            sj_ycf_gwycf gwycf = bSjycfgwycf.GetModel("Y01", "GWC" + id);
            Assert.Equal(new[] { "red", "高风险" }, new[] { gwycf.topcolor, gwycf.gwjb });
            Assert.Equal(2, bSjycfgwycfgwys.GetModelFilter("Y01", " and gwycfid='GWC" + id + "'").Count);
            // Ordered by yyrq: the 42-day check comes first, then the follow-up 180 days after
            // delivery.
            List<sj_fybj_yytz> yytz = bSjfybjyytz.GetModelFilter("Y01", " and daid='" + archive.ycfid + "' order by yyrq");
            Assert.Equal(new[] { "产后42天检查", "产筛产诊随访" }, yytz.Select(y => y.yyfl));
            Assert.Equal(fmsj.AddDays(180), yytz[1].yyrq);
        }

        [Fact]
        public void PatienCrmExsit_FindsTheArchiveByPatientOrIdCard_OrSaysNotFound()
        {
            string id = NewId();
            sj_ycf_jbzl archive = Archive(id, DateTime.Today.AddDays(-10));

            // These are three lookups. The first matches both ids. The second has a wrong
            // patientId but the right ID number. The third has the right patientId with an unknown
            // ID number.
            JObject byPatient = JObject.Parse(TestWeb.Call("PatienCrmExsit", null, TestWeb.Form("yhid", "Y01", "dwid", "D01", "patientId", "P" + id, "idCard", archive.sfz_hm)));
            JObject byIdCard = JObject.Parse(TestWeb.Call("PatienCrmExsit", null, TestWeb.Form("yhid", "Y01", "dwid", "D01", "patientId", "other", "idCard", archive.sfz_hm)));
            // The test expects 400 here even though "P"+id has a card, so a matching patientId
            // alone does not find the archive.
            JObject none = JObject.Parse(TestWeb.Call("PatienCrmExsit", null, TestWeb.Form("yhid", "Y01", "dwid", "D01", "patientId", "P" + id, "idCard", "none" + id)));

            Assert.Equal("200", (string)byPatient["statusCode"]);
            Assert.Equal(archive.ycfid, (string)byPatient["data"]["ycfid"]);
            Assert.Equal("P" + id, (string)byIdCard["data"]["patientid"]);
            Assert.Equal("400", (string)none["statusCode"]);
            Assert.Equal("未找到该病人门诊建档信息", (string)none["message"]);
        }

        [Fact]
        public void IfsInfoLoad_GivesTheArchiveOrTheHighRiskRequest_AndRefusesAnUnknownSjid()
        {
            string id = NewId();
            sj_ycf_jbzl archive = Archive(id, DateTime.Today.AddDays(-10));
            // An orange case with no gwjb, which IfsInfoLoad is expected to find through the
            // archive's ycfid.
            bSjycfgwycf.Add(new sj_ycf_gwycf { yhid = "Y01", gwycfid = "GWC" + id, ycfid = archive.ycfid, topcolor = "orange", gwja = false, dwid = "D01", zt = 0 });
            string save = new JObject { ["yhid"] = "Y01", ["dwid"] = "D01", ["ycfid"] = archive.ycfid }.ToString();
            // Both request rows share the same saveParame JSON. Only the second carries
            // postParame, and no row "IFS3"+id exists.
            Insert("sj_his_ifsinfo", new { sjid = "IFS1" + id, dataType = "产科门诊病历调阅", saveParame = save });
            Insert("sj_his_ifsinfo", new { sjid = "IFS2" + id, dataType = "产科住院高危添加", saveParame = save, postParame = "{\"patientId\":\"P" + id + "\"}" });

            JObject record = JObject.Parse(TestWeb.Call("IfsInfoLoad", null, TestWeb.Form("sjid", "IFS1" + id)));
            JObject highRisk = JObject.Parse(TestWeb.Call("IfsInfoLoad", null, TestWeb.Form("sjid", "IFS2" + id)));
            JObject unknown = JObject.Parse(TestWeb.Call("IfsInfoLoad", null, TestWeb.Form("sjid", "IFS3" + id)));

            Assert.Equal("NO" + id, (string)record["data"]["ycfbh"]);
            Assert.Equal("200", (string)highRisk["statusCode"]);
            // The high-risk answer combines patientId from postParame, ycfid from saveParame and
            // the gwycfid of the existing case.
            Assert.Equal(new[] { "P" + id, archive.ycfid, "GWC" + id }, new[] { "patientId", "ycfid", "gwycfid" }.Select(k => (string)highRisk["data"][k]));
            Assert.Equal("400", (string)unknown["statusCode"]);
            Assert.Equal("非法参数,未找到对应的请求信息", (string)unknown["message"]);
        }

        [Fact]
        public void YcfInfo_FindsTheWomanByNumberIdCardOrKey()
        {
            string id = NewId();
            sj_ycf_jbzl archive = Archive(id, DateTime.Today.AddDays(-10));

            // The same archive must be found by its number, its ID number and its key in turn.
            foreach (string value in new[] { archive.ycfbh, archive.sfz_hm, archive.ycfid })
            {
                JObject answer = JObject.Parse(TestWeb.Call("BZ_IO_YYFX_YCFINFO", null, new JObject { ["value"] = value }.ToString(), "application/json"));
                Assert.Equal("200", (string)answer["statusCode"]);
                Assert.Equal(archive.ycfid, (string)answer["data"]["KeyValue"]);
                Assert.Equal("孕妇" + id, (string)answer["data"]["Name"]);
            }
            // The body is written as a raw JSON string; an unknown value gives 400.
            Assert.Equal("400", (string)JObject.Parse(TestWeb.Call("BZ_IO_YYFX_YCFINFO", null, "{\"value\":\"none" + id + "\"}", "application/json"))["statusCode"]);
        }

        [Fact]
        public void Fybjsqd_GivesTheFormWithItsPersonAndItems()
        {
            string id = NewId();
            DateTime sqrq = new DateTime(2024, 3, 1);
            // The woman's person row is in grxx and the man's in grxx_ar. Their grids "GW"+id and
            // "GM"+id equal "G"+who+id on the applications below, and the expected Sex follows
            // which table holds the person.
            bSjfybjgrxx.Add(new sj_fybj_grxx { yhid = "Y01", grid = "GW" + id, xm = "王女" + id, csrq = new DateTime(1994, 2, 1) });
            bSjfybjgrxxar.Add(new sj_fybj_grxx_ar { yhid = "Y01", grid = "GM" + id, xm = "王男" + id, csrq = new DateTime(1990, 5, 1) });
            // Each application gets one order item through sqdmx, which the answers list under
            // Items.
            foreach (string who in new[] { "W", "M" })
            {
                bSjfybjsqd.Add(new sj_fybj_sqd { yhid = "Y01", sqdh = "SQ" + who + id, sqddm = "DM" + who + id, sqdmc = "婚检申请单", grid = "G" + who + id, ksmc = "婚前保健", sqrq = sqrq, sqr = "张医生", dwid = "D01", zt = 0 });
                bSjfybjyzjl.Add(new sj_fybj_yzjl { yhid = "Y01", yzid = "YZ" + who + id, yzmc = who + "血常规", dwid = "D01", zt = 0 });
                bSjfybjsqdmx.Add(new sj_fybj_sqdmx { yhid = "Y01", sqdh = "SQ" + who + id, yzid = "YZ" + who + id });
            }

            JObject woman = JObject.Parse(TestWeb.Call("BZ_IO_FYBJSQD", null, TestWeb.Form("yhid", "Y01", "AppNo", "SQW" + id)));
            JObject man = JObject.Parse(TestWeb.Call("BZ_IO_FYBJSQD", null, TestWeb.Form("yhid", "Y01", "AppNo", "SQM" + id)));
            // No application "SQX"+id exists.
            JObject unknown = JObject.Parse(TestWeb.Call("BZ_IO_FYBJSQD", null, TestWeb.Form("yhid", "Y01", "AppNo", "SQX" + id)));

            // Ages are counted at the application date sqrq. The woman has passed her birthday in
            // that year and is 30. The man has not yet reached his and is 33 rather than 34.
            Assert.Equal(new[] { "王女" + id, "女", "30", "2024-03-01" }, new[] { "Name", "Sex", "Age", "Date" }.Select(k => (string)woman["data"][k]));
            Assert.Equal("W血常规", (string)woman["data"]["Items"].Single()["itemName"]);
            Assert.Equal(new[] { "王男" + id, "男", "33" }, new[] { "Name", "Sex", "Age" }.Select(k => (string)man["data"][k]));
            Assert.Equal("婚前保健", (string)man["data"]["Items"].Single()["DepartMent"]);
            Assert.Equal("未找到申请单信息", (string)unknown["message"]);
        }

        [Fact]
        public void IfsGwysWrite_StoresTheFactor_AndAddsItToTheWomansCase()
        {
            string id = NewId();
            sj_ycf_jbzl archive = Archive(id, DateTime.Today.AddDays(-10));
            // A level-1 orange catalogue factor; the call below names it by ysdm.
            bDmxtglycfgwys.Add(new dm_xtgl_ycf_gwys { yhid = "Y01", dm = "GW" + id, mc = "瘢痕子宫" + id, jb = "1", ys = "orange" });

            // gwycfid is empty because the woman has no case yet, and the test expects one to be
            // created.
            JObject answer = JObject.Parse(TestWeb.Call("IfsGwysWrite", null, TestWeb.Form("yhid", "Y01", "dwid", "D01", "patientId", "P" + id, "idCard", archive.sfz_hm,
                "ycfid", archive.ycfid, "gwycfid", "", "ysdm", "GW" + id, "doctorId", "DOC" + id, "doctorName", "李医生")));

            Assert.Equal("200", (string)answer["statusCode"]);
            // The written factor is read straight from the table in the DbHelper._HIS database,
            // not the one Insert writes to.
            JToken stored = DbHelper.QueryArr("select * from " + DbHelper._HIS + ".dbo.sj_his_writegwys where patientId='P" + id + "'").Single();
            // zt of the stored row is expected to be "0".
            Assert.Equal(new[] { "GW" + id, "DOC" + id, "李医生", "0" }, new[] { "ysdm", "doctorId", "doctorName", "zt" }.Select(k => (string)stored[k]));
            sj_ycf_gwycf gwycf = bSjycfgwycf.GetModelFilter("Y01", " and ycfid='" + archive.ycfid + "'").Single();
            Assert.Equal("orange", gwycf.topcolor);
            sj_ycf_gwycf_gwys ys = bSjycfgwycfgwys.GetModelFilter("Y01", " and gwycfid='" + gwycf.gwycfid + "'").Single();
            // The case factor takes its name from the catalogue and the doctor from the call.
            Assert.Equal(new[] { "瘢痕子宫" + id, "李医生", "DOC" + id }, new[] { ys.gwys, ys.zdys, ys.zdysid });
        }

        [Fact]
        public void SetTags_TagsTheUnitsArchivesByTheRules_AndRunsAgain()
        {
            // A unit of its own keeps SetTags from tagging rows of other tests.
            string id = NewId(), dwid = "DT" + id;
            DateTime today = DateTime.Today;
            // Age 36 and mcyj 140 days ago. The first tag's exptime, today plus 140 days, is 280
            // days after mcyj.
            bSjycfjbzl.Add(new sj_ycf_jbzl { yhid = "Y01", ycfid = "YA" + id, grid = "GA" + id, csrq = today.AddYears(-36), mcyj = today.AddDays(-140), dwid = dwid, zt = 0 });
            // Delivered 50 days ago. Its first tag ends at fmrq plus 42 days: -50 + 42 = -8 days
            // from today.
            bSjycfjbzl.Add(new sj_ycf_jbzl { yhid = "Y01", ycfid = "YB" + id, grid = "GB" + id, csrq = today.AddYears(-25), ckdj = true, ckdj_fmrq = today.AddDays(-50), dwid = dwid, zt = 0 });
            bSjycfjbzl.Add(new sj_ycf_jbzl { yhid = "Y01", ycfid = "YN" + id, grid = "GN" + id, mcyj = today.AddDays(-100), dwid = dwid, zt = 0 }); // no birth date: not tagged
            bSjycfgwycf.Add(new sj_ycf_gwycf { yhid = "Y01", gwycfid = "GC" + id, ycfid = "YB" + id, dwid = dwid, zt = 0 });
            bSjycfgwycfgwys.Add(new sj_ycf_gwycf_gwys { yhid = "Y01", gwycfysid = "GS" + id, gwycfid = "GC" + id, gwys = "妊娠期糖尿病", zt = 0 });
            // The children are 38 and 8 months old; for the 8-month child the test expects a "婴儿"
            // tag ending 12 years after birth.
            bSjycfckxsedj.Add(new sj_ycf_ck_xsedj { yhid = "Y01", etid = "EA" + id, xb = "男", cssj = today.AddMonths(-38), dwid = dwid, zt = 0 });
            bSjycfckxsedj.Add(new sj_ycf_ck_xsedj { yhid = "Y01", etid = "EB" + id, xb = "女", cssj = today.AddMonths(-8), dwid = dwid, zt = 0 });
            Func<string, List<sj_gaxx_props_tags>> tags = gaid => bSjgaxxpropstags.GetModelFilter("Y01", " and gaid='" + gaid + "' order by leve");

            // Run twice: the exact sequences and Single calls below fail if the second run adds
            // duplicate tags.
            BzInterFace.SetTags("Y01", dwid);
            BzInterFace.SetTags("Y01", dwid);

            Assert.Equal(new[] { "高龄孕妇", "孕中期" }, tags("YA" + id).Select(t => t.mc));
            Assert.Equal(today.AddDays(140), tags("YA" + id)[0].exptime);
            Assert.Equal(new[] { "产后42天以上", "妊娠期糖尿病" }, tags("YB" + id).Select(t => t.mc));
            Assert.Equal(today.AddDays(-8), tags("YB" + id)[0].exptime);
            Assert.Equal("男童", tags("EA" + id).Single().mc);
            Assert.Equal(today.AddMonths(-8).AddYears(12), tags("EB" + id).Single(t => t.mc == "婴儿").exptime);
            // The person row "GB"+id of the delivered woman is expected in bSjgaxxprops.
            Assert.NotNull(bSjgaxxprops.GetModel("Y01", "GB" + id));
            Assert.Empty(tags("YN" + id));
        }

        [Fact]
        public void Hydkd_BothOrderAtTheConfiguredHisAddress_NotWhenUnconfigured()
        {
            // Requests logged from this count on are the ones this test makes.
            int from = TestWeb.LogLines();
            string msg;

            JObject order = JObject.Parse(BzInterFace.BZ_IO_hydkd(TestWeb.Czy(), new Dictionary<string, string> { { "xm", "陈静" }, { "items", "婚检套餐" } }, out msg));
            // bz_IO_hydkd sends a form and BZ_IO_hydkdYh a JSON body; the checks below read each
            // from its own part of the logged request.
            JObject apply = JObject.Parse(BzInterFace.BZ_IO_hydkdYh(TestWeb.Czy(), new JObject { ["xm"] = "陈静", ["items"] = new JArray("孕检套餐") }, out msg));

            Assert.Equal(new[] { "200", "开单成功", "陈静" }, new[] { order["statusCode"], order["message"], order["data"]["xm"] }.Select(t => (string)t));
            Assert.StartsWith("KD", (string)order["data"]["orderNo"]);
            Assert.Equal("婚检套餐", (string)TestWeb.Received("/his/Other", from).First()["form"]["items"]);
            Assert.StartsWith("MA", (string)apply["data"]["applyNo"]);
            Assert.Equal("孕检套餐", (string)TestWeb.Received("/his/Other", from).Last()["json"]["items"][0]);

            // For the unconfigured unit, one call answers with a message and the other with "{}".
            // The count of 2 shows neither reaches the HIS.
            JObject none = JObject.Parse(BzInterFace.BZ_IO_hydkd(NotConfigured(), new Dictionary<string, string> { { "xm", "陈静" } }, out msg));
            Assert.Equal("没有找到对应的接口信息", (string)none["message"]);
            Assert.Equal("{}", BzInterFace.BZ_IO_hydkdYh(NotConfigured(), new JObject { ["xm"] = "陈静" }, out msg));
            Assert.Equal(2, TestWeb.Received("/his/Other", from).Count);
        }

        [Fact]
        public void CreatePatiten_MakesTheCardAtTheHis_AndHandsBackThePatient_NotWhenUnconfigured()
        {
            string id = NewId();
            int from = TestWeb.LogLines();
            // Json.NET reads the unquoted keys and single-quoted values here.
            JArray parames = JArray.Parse("[{paramename:'Name',paramevalue:'建卡" + id + "'},{paramename:'ContactID',paramevalue:'110101199001011234'}]");
            CreatePatiten model;

            // An empty string means the card was made; the model is filled from the HIS answer.
            Assert.Equal("", BzInterFace.BZ_CreatePatiten(TestWeb.Czy(), parames, out model));
            JObject line = TestWeb.Received("/his/HISCreatPatien", from).Single();
            Assert.Equal(new[] { "建卡" + id, "110101199001011234", "HISCreatPatien" }, new[] { "Name", "ContactID", "ioprop" }.Select(k => (string)line["form"][k]));
            // the new patient the HIS answered comes back to the caller
            JToken made = JObject.Parse((string)line["response"])["data"];
            Assert.Equal(new[] { (string)made["PatientID"], (string)made["Number"] }, new[] { model.PatientID, model.Number });

            // Without Name the call returns the message and a null model.
            Assert.Equal("Name (or xm) is required", BzInterFace.BZ_CreatePatiten(TestWeb.Czy(), new JArray(), out model));
            Assert.Null(model);
            Assert.Equal("", BzInterFace.BZ_CreatePatiten(NotConfigured(), parames, out model));
            Assert.Null(model);
            // The test expects exactly two requests in all: the first call's and one from the two
            // later calls.
            Assert.Equal(2, TestWeb.Received("/his/HISCreatPatien", from).Count);
        }

        [Fact]
        public void HisLists_DepartmentsDoctorsAndPriceItems_EmptyWhenUnconfigured()
        {
            int from = TestWeb.LogLines();

            // "门诊" is sent as type "0", as the HISDepartment check below shows.
            Assert.Equal(new[] { "D01", "D02" }, BzInterFace.BZ_DepartMentList(TestWeb.Czy(), "门诊", "").Select(d => (string)d["departmentId"]));
            Assert.Equal(new[] { "Y01", "Y04" }, BzInterFace.BZ_DoctorList(TestWeb.Czy(), "D01").Select(d => (string)d["doctorId"]));
            Assert.Equal("JC001", (string)BzInterFace.BZ_GetPriceList(TestWeb.Czy(), "超", "检查").Single()["itemCode"]);
            Assert.Equal("0", (string)TestWeb.Received("/his/HISDepartment", from).Single()["form"]["type"]);
            Assert.Equal("检查", (string)TestWeb.Received("/his/HISPriceList", from).Single()["form"]["type"]);

            // For the unconfigured unit all three lists are empty. The Single checks show no
            // further doctor or price request was made.
            Assert.Empty(BzInterFace.BZ_DepartMentList(NotConfigured(), "门诊", ""));
            Assert.Empty(BzInterFace.BZ_DoctorList(NotConfigured(), "D01"));
            Assert.Empty(BzInterFace.BZ_GetPriceList(NotConfigured(), "超", "检查"));
            Assert.Single(TestWeb.Received("/his/HISDoctor", from));
            Assert.Single(TestWeb.Received("/his/HISPriceList", from));
        }

        [Fact]
        public void WeChatMessage_IsPushedThroughTheSetting_NotWhenUnconfigured()
        {
            // A unique openid picks this test's request out of the shared log.
            string openid = "OID" + NewId();
            int from = TestWeb.LogLines();

            BzInterFace.Bz_WeChateMessageSend(TestWeb.Czy(), openid, "T01", new JObject { ["first"] = "产后42天检查提醒" });
            BzInterFace.Bz_WeChateMessageSend(NotConfigured(), openid, "T01", new JObject());

            // Only the configured call is expected to reach WxMsgPush. The message object travels
            // as a JSON string in messageInfo.
            JToken sent = TestWeb.Received("/his/WxMsgPush", from).Single(r => (string)r["form"]["openid"] == openid)["form"];
            Assert.Equal(new[] { "Y01", "D01", "T01" }, new[] { "yhid", "dwid", "code" }.Select(k => (string)sent[k]));
            Assert.Equal("产后42天检查提醒", (string)JObject.Parse((string)sent["messageInfo"])["first"]);
        }

        [Fact]
        public void WriteRzExcption_WritesTheLogRow()
        {
            // A unique method name finds this test's log row.
            string method = "Test" + NewId();

            BzInterFace.WriteRzExcption(method, "出错了", TestWeb.Czy());

            rz_excption row = bRzexcption.GetModelFilter("Y01", " and method='" + method + "'").Single();
            // The operator from TestWeb.Czy is expected to log as czyid "R01" in unit "D01".
            Assert.Equal(new[] { "出错了", "R01", "D01" }, new[] { row.exmsg, row.czyid, row.dwid });
        }
    }
}
