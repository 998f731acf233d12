/*
 * Runs the HIS and LIS jobs end to end. Each test seeds rows through the dbll classes, then calls
 * a handler by name with TestWeb.Call or a BzInterFace method directly. It then checks both the
 * database and the requests that the service at StandIn received, read from its log after a
 * position saved with LogLines. Much of the work finishes in the background, so WaitFor polls
 * until a condition holds. NewId keys let each test pick out its own rows and logged requests by
 * substring.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;
using db;
using dbll;
using static AppInterFace.Tests.TestWeb;

namespace AppInterFace.Tests
{
    public class HisJobTests
    {
        /// <summary>
        /// Adds visit JZ+id for archive daid, with HIS ids RG+id and P+id, dated now in unit D01.
        /// Incoming results carry these ids, and the jobs use them to find the visit.
        /// </summary>
        private static void Visit(string id, string daid)
        {
            bSjfybjjzjl.Add(new sj_fybj_jzjl { yhid = "Y01", jzid = "JZ" + id, daid = daid, ghid = "RG" + id, patientid = "P" + id, jzyyid = "D01", jzksid = "K1", jzksmc = "产科门诊", jzrq = DateTime.Now, dwid = "D01", zt = 0 });
        }

        /// <summary>
        /// Adds a pending notice (zt=0). Its sjid is DataType + RegisterId + KeyValue, the same key
        /// the write-back handler builds.
        /// </summary>
        private static void Notice(string sjid)
        {
            bSjhiswriteback.Add(new sj_his_writeback { yhid = "Y01", sjid = sjid, dwid = "D01", zt = 0 });
        }

        /// <summary>
        /// Audit rows of a table written for the visit JZ + id
        /// </summary>
        private static int AuditRows(string table, string id, string more = "")
        {
            // Counts audit rows for visit JZ+id. more is appended to the where clause as written.
            return Convert.ToInt32(JDBGeneral.DbHelper.GetSingle("select count(*) from " + JDBGeneral.DbHelper._FN + ".dbo." + table + " where jzid='JZ" + id + "'" + more));
        }

        /// <summary>
        /// mx is read four strings per item, so 8 strings give two items and any leftover under
        /// four is dropped. No counts from 1.
        /// </summary>
        private static object Lis(string id, string reg, string key, string items, params string[] mx)
        {
            // mx: name, code, result, evaluate, ...
            return new
            {
                PatientID = "P" + id, RegisterId = reg, KeyValue = key, AppNo = "SQ" + key, InspectionItems = items, Executor = "李检验", Reviewer = "张医生", InstrumentName = "XN-1000",
                LisMx = Enumerable.Range(0, mx.Length / 4).Select(i => new { No = (i + 1).ToString(), IndicatorName = mx[i * 4], IndicatorCode = mx[i * 4 + 1], Result = mx[i * 4 + 2], Evaluate = mx[i * 4 + 3], Standard = "" })
            };
        }

        /// <summary>
        /// Each image is an object with FileType and File. Passing none gives an empty Imgs array.
        /// </summary>
        private static object Pacs(string id, string key, params object[] imgs)
        {
            return new { PatientID = "P" + id, RegisterId = "RG" + id, KeyValue = key, AppNo = "SQ" + key, InspectionItems = "产科B超", Inspector = "李检验", Reviewer = "张医生", ImagingFindings = "宫内单活胎", ImagingConclusion = "宫内妊娠", Imgs = imgs };
        }

        private static object Pre(string id, string key)
        {
            // Two medicines, so each prescription yields two detail rows.
            return new { PatientID = "P" + id, RegisterId = "RG" + id, KeyValue = key, PreNo = "CF" + key, PreDoctor = "张医生", PreMx = new[] { new { MedicineName = "叶酸片", No = "1" }, new { MedicineName = "维生素C", No = "2" } } };
        }

        private static string AutoWrite(string method, string dataType, object data, params string[] more)
        {
            // resultData wraps the items as {statusCode:"200", data:[...]}. more adds extra
            // name/value pairs after the fixed ones.
            return TestWeb.Call(method, null, TestWeb.Form(new[] { "yhid", "Y01", "dwid", "D01", "DataType", dataType, "resultData", JsonConvert.SerializeObject(new { statusCode = "200", data }) }.Concat(more).ToArray()));
        }

        [Fact]
        public void WriteBack_StoresEachNoticeOnce_AndAsksForResults()
        {
            string reg = "RG" + NewId();
            // n1 has no Number and is sent twice; n2 carries MZ9.
            var n1 = new { DataType = "LIS", PatientID = "P" + reg, RegisterId = reg, KeyValue = "K1", Number = "" };
            var n2 = new { DataType = "PACS", PatientID = "P" + reg, RegisterId = reg, KeyValue = "K2", Number = "MZ9" };
            int from = TestWeb.LogLines();
            JObject answer = JObject.Parse(TestWeb.Call("BZ_IO_WriteBack", null,
                TestWeb.Form("yhid", "Y01", "dwid", "D01", "list", JsonConvert.SerializeObject(new object[] { n1, n2, n1 }))));

            Assert.Equal("200", (string)answer["statusCode"]);
            // Notices are keyed DataType + RegisterId + KeyValue, so the repeated n1 adds no
            // second row. An empty Number is filled from PatientID.
            List<sj_his_writeback> rows = bSjhiswriteback.GetModelFilter("Y01", " and RegisterId='" + reg + "' order by sjid");
            Assert.Equal(new[] { "LIS" + reg + "K1", "PACS" + reg + "K2" }, rows.Select(r => r.sjid));
            Assert.Equal("P" + reg, rows[0].Number);
            Assert.Equal("MZ9", rows[1].Number);
            Assert.All(rows, r => Assert.True(r.zt == 0 && !r.GetState && r.dwid == "D01"));
            // One "add" audit row per stored notice in the HIS database, so two in all, not three.
            Assert.Equal(2, Convert.ToInt32(JDBGeneral.DbHelper.GetSingle("select count(*) from " + JDBGeneral.DbHelper._HIS + ".dbo.rz_sj_his_writeback where RegisterId='" + reg + "' and czlx='add'")));
            // Storing notices also leads to a request to /his/HisResultLoad off the request
            // thread, so the test waits for it before checking the dwid sent.
            WaitFor(() => TestWeb.Received("/his/HisResultLoad", from).Count > 0);
            Assert.Equal("D01", (string)TestWeb.Received("/his/HisResultLoad", from)[0]["form"]["dwid"]);

            // result loading asked for by hand
            from = TestWeb.LogLines();
            // BZ_IO_WriteResult sends the same request on demand. Here yhid and dwid come in the
            // query string, and exactly one request must follow.
            TestWeb.Call("BZ_IO_WriteResult", "yhid=Y01&dwid=D01", "");
            WaitFor(() => TestWeb.Received("/his/HisResultLoad", from).Count == 1);
            Assert.Equal("Y01", (string)TestWeb.Received("/his/HisResultLoad", from)[0]["form"]["yhid"]);
        }

        [Fact]
        public void PatienInfoUpdate_GivesEachRecentVisitItsOwnHisIds()
        {
            string id = NewId();
            // Visits are dated yesterday at 08:00, and the HIS registrations fall one and two
            // hours later on that day in the same department.
            DateTime jzrq = DateTime.Today.AddDays(-1).AddHours(8);
            var patientIds = new List<string>();
            for (int i = 1; i <= 2; i++)
            {
                // the HIS side: a patient registered that day in the visit's department
                patientIds.Add((string)JObject.Parse(JGeneral.HttpHelper.HttpPost(StandIn + "/his/HISCreatPatien", new Dictionary<string, string>
                {
                    { "Name", "患者" + id + i }, { "ContactID", "11010119900101000" + i }, { "DepartmentsName", "产科门诊" },
                    { "RegisterId", "RG" + id + i }, { "RegisterTime", jzrq.AddHours(i).ToString("yyyy-MM-dd HH:mm:ss") }
                }))["data"]["PatientID"]);
                bSjycfjbzl.Add(new sj_ycf_jbzl { yhid = "Y01", ycfid = "YCF" + id + i, xm = "患者" + id + i, sfz_hm = "11010119900101000" + i, kxxid = "KX" + id + i, dwid = "D01", zt = 0 });
                bSjfybjkxx.Add(new sj_fybj_kxx { yhid = "Y01", kxxid = "KX" + id + i, dwid = "D01", zt = 0 });
                // Each visit starts without ghid or patientid; the job has to fill both.
                bSjfybjjzjl.Add(new sj_fybj_jzjl { yhid = "Y01", jzid = "JZ" + id + i, daid = "YCF" + id + i, jzksmc = "产科门诊", jzrq = jzrq, jzyy = "测试妇幼保健院", jzyyid = "D01", dwid = "D01", zt = 0 });
            }
            int from = TestWeb.LogLines();

            // The handler answers at once and the matching runs afterwards, hence the wait until
            // both visits have a ghid.
            Assert.Equal("就诊人匹配接口触发成功", TestWeb.Call("BZ_IO_PatienInfoUpdate", null, TestWeb.Form("yhid", "Y01", "dwid", "D01")));

            WaitFor(() => bSjfybjjzjl.GetModel("Y01", "JZ" + id + "1").ghid != null && bSjfybjjzjl.GetModel("Y01", "JZ" + id + "2").ghid != null);
            for (int i = 1; i <= 2; i++)
            {
                sj_fybj_jzjl jzjl = bSjfybjjzjl.GetModel("Y01", "JZ" + id + i);
                Assert.Equal("RG" + id + i, jzjl.ghid);
                Assert.Equal(patientIds[i - 1], jzjl.patientid);
                // The patientid is also written to the woman's card row, found here by kxxid and
                // dwid.
                Assert.Equal(patientIds[i - 1], bSjfybjkxx.GetModel("Y01", "KX" + id + i, "D01").patientid);
            }
            JToken sent = TestWeb.Received("/his/HISPatien", from).First(r => (string)r["form"]["Name"] == "患者" + id + "2")["form"];
            Assert.Equal("110101199001010002", (string)sent["ContactID"]);
            // The lookup posts the woman's ID number as ContactID and the visit time, to the
            // second, as RegisterTime1.
            Assert.Equal(jzrq.ToString("yyyy-MM-dd HH:mm:ss"), (string)sent["RegisterTime1"]);
        }

        [Fact]
        public void PatienList_PostsTheCallersParameters_AndReadsThePatients()
        {
            int from = TestWeb.LogLines();
            // Each paramename/paramevalue pair is posted as a form field of that name and value.
            JArray parames = JArray.Parse("[{paramename:'Name',paramevalue:'李娜'},{paramename:'DepartmentsName',paramevalue:'妇科门诊'}]");

            List<I_Patiens> list = BzInterFace.BZ_IO_PatienList(TestWeb.Czy(), parames);

            Assert.Equal("R20240301002", list.Single().RegisterId);
            Assert.Equal("P1002", list[0].PatientID);
            JToken sent = TestWeb.Received("/his/HISPatien", from).Single(r => (string)r["form"]["Name"] == "李娜")["form"];
            Assert.Equal("妇科门诊", (string)sent["DepartmentsName"]);
        }

        [Fact]
        public void LoadListData_PostsTheFormNumber_AndGivesTheAnswer()
        {
            int from = TestWeb.LogLines();

            // Each call posts the form number as sqdh to /his/LISDATALOAD and returns the parsed
            // answer. An unknown number comes back with an empty data array.
            JObject found = BzInterFace.BZ_IO_LOADLISTDATA(TestWeb.Czy(), "SQ0001");
            JObject none = BzInterFace.BZ_IO_LOADLISTDATA(TestWeb.Czy(), "SQ-none");

            Assert.Equal("血常规", (string)found["data"][0]["InspectionItems"]);
            Assert.Equal(2, found["data"][0]["LisMx"].Count());
            Assert.Empty(none["data"]);
            // The posts appear in the log in call order.
            Assert.Equal(new[] { "SQ0001", "SQ-none" }, TestWeb.Received("/his/LISDATALOAD", from).Select(r => (string)r["form"]["sqdh"]));
        }

        [Fact]
        public void BarcodeDelete_PostsEachFormsBarcode()
        {
            string id = NewId();
            int from = TestWeb.LogLines();
            var messages = new List<string>();
            for (int i = 1; i <= 2; i++)
            {
                bSjfybjsqd.Add(new sj_fybj_sqd { yhid = "Y01", sqdh = "SQD" + id + i, barcode = "BC" + id + i, dwid = "D01", zt = 0 });
                // Each call looks the form up by sqdh, posts its barcode to /his/LISBARDELETE, and
                // returns a message that starts with that barcode.
                messages.Add(BzInterFace.BZ_IO_BARCODEDELETE(TestWeb.Czy(), "SQD" + id + i));
            }

            Assert.StartsWith("条码BC" + id + "1已删除", messages[0]);
            Assert.StartsWith("条码BC" + id + "2已删除", messages[1]);
            Assert.Equal(new[] { "BC" + id + "1", "BC" + id + "2" },
                TestWeb.Received("/his/LISBARDELETE", from).Select(r => (string)r["form"]["barcode"]).Where(b => b.Contains(id)));
            // A form number with no row throws a plain Exception carrying a not-found message.
            Exception ex = Assert.Throws<Exception>(() => BzInterFace.BZ_IO_BARCODEDELETE(TestWeb.Czy(), "SQD" + id + "x"));
            Assert.Equal("未找到对应的申请单信息", ex.Message);
        }

        [Fact]
        public void LisCalls_WithoutInterfaceSettings_TellTheCaller()
        {
            loginCzy czy = TestWeb.Czy();
            // No interface settings exist for unit D-none.
            czy.dwid = "D-none";
            int from = TestWeb.LogLines();

            // PatienList answers with an empty list, while the three other calls, both
            // barcode-create overloads included, throw the same message.
            Assert.Empty(BzInterFace.BZ_IO_PatienList(czy, new JArray()));
            Assert.Equal("未找到配置的接口信息", Assert.Throws<Exception>(() => BzInterFace.BZ_IO_LOADLISTDATA(czy, "SQ0001")).Message);
            Assert.Equal("未找到配置的接口信息", Assert.Throws<Exception>(() => BzInterFace.BZ_IO_BARCODEDELETE(czy, "SQ0001")).Message);
            Assert.Equal("未找到配置的接口信息", Assert.Throws<Exception>(() =>
                BzInterFace.BZ_IO_BARCODECREATE(czy, "m", "k", "d", "女", "", "SQ0001", "血常规", "XCG", "2024-03-01")).Message);
            Assert.Equal("未找到配置的接口信息", Assert.Throws<Exception>(() =>
                BzInterFace.BZ_IO_BARCODECREATE(czy, "m", "k", "d", "女", "", "SQ0001", "血常规", "XCG", "2024-03-01", new JArray())).Message);
            // Nothing mentioning D-none reached the log, so no request was sent for an unit
            // without settings.
            Assert.DoesNotContain(System.IO.File.ReadAllLines(TestWeb.StandInLog).Skip(from), l => l.Contains("D-none"));
        }

        [Fact]
        public void LisAutoWrite_WritesLabImagingAndPrescriptionResultsToTheVisit()
        {
            string id = NewId(), reg = "RG" + id;
            Visit(id, "DA" + id);
            // Five notices: two lab, one imaging and one prescription for this visit, and one lab
            // notice whose RegisterId RGX+id matches no visit.
            foreach (string sjid in new[] { "LIS" + reg + "L1" + id, "LIS" + reg + "L2" + id, "PACS" + reg + "X" + id, "PRE" + reg + "C" + id, "LISRGX" + id + "L9" })
            {
                Notice(sjid);
            }
            int from = TestWeb.LogLines();

            AutoWrite("BZ_IO_LisAutoWrite", "LIS", new[]
            {
                Lis(id, reg, "L1" + id, "血常规", "白细胞", "WBC", "11.2", "↑", "血红蛋白", "HGB", "125", ""),
                Lis(id, reg, "L2" + id, "尿常规", "尿蛋白", "PRO", "阴性", "", "尿糖", "GLU", "阴性", ""),
                Lis(id, "RGX" + id, "L9", "血常规", "白细胞", "WBC", "5", "")
            });
            // One image of each FileType: base64 text, a binary string, and an http link served by
            // StandIn. The binary one is later read back as the four bytes given here.
            object[] pacs = { Pacs(id, "X" + id, new { FileType = "base64", File = Convert.ToBase64String(new byte[] { 137, 80, 78, 71 }) },
                new { FileType = "二进制", File = "\u0089PNG" }, new { FileType = "http", File = StandIn + "/files/X" + id + ".png" }) };
            AutoWrite("BZ_IO_LisAutoWrite", "PACS", pacs);
            // Waiting until all three images exist makes the next call a real resend rather than a
            // race with the first.
            WaitFor(() => bSjfybjyzjlyxjcyx.GetModelFilter("Y01", " and jzid='JZ" + id + "'").Count == 3);
            AutoWrite("BZ_IO_LisAutoWrite", "PACS", pacs); // sent again: the images are updated, not added
            AutoWrite("BZ_IO_LisAutoWrite", "PRE", new[] { Pre(id, "C" + id) });

            // All five notices end with GetState=1 or zt=1. The notice with no matching visit is
            // the one left at zt=1.
            WaitFor(() => bSjhiswriteback.GetModelFilter("Y01", " and sjid like '%" + id + "%' and (GetState=1 or zt=1)").Count == 5);
            // Four orders (two lab, one imaging, one prescription) give four order audit rows.
            WaitFor(() => AuditRows("rz_sj_fybj_yzjl", id) == 4);
            Assert.Equal(1, bSjhiswriteback.GetModel("Y01", "LISRGX" + id + "L9").zt);
            string visit = " and jzid='JZ" + id + "'";
            Dictionary<string, sj_fybj_yzjl> orders = bSjfybjyzjl.GetModelFilter("Y01", visit).ToDictionary(o => o.yzmc);
            // yzfl holds each order's kind. The prescription order's name ends in its PreNo, CF +
            // "C" + id.
            Assert.Equal(new[] { "化验", "化验", "影像", "处方" }, new[] { "血常规", "尿常规", "产科B超", "处方单CFC" + id }.Select(m => orders[m].yzfl));
            // yzdh takes the result's AppNo, SQ + L1 + id. xh numbers the lab orders 1 and 2 in
            // the order they arrived.
            Assert.Equal("SQL1" + id, orders["血常规"].yzdh);
            Assert.Equal(new[] { 1, 2 }, new[] { orders["血常规"].xh, orders["尿常规"].xh });
            Dictionary<string, sj_fybj_yzjl_hyjc> sheets = bSjfybjyzjlhyjc.GetModelFilter("Y01", visit).ToDictionary(h => h.yzid);
            // The blood sheet, with one ↑ item, is marked abnormal; the urine sheet, with no
            // flags, is marked normal.
            Assert.Equal("异常", sheets[orders["血常规"].yzid].hyjg);
            Assert.Equal("未见异常", sheets[orders["尿常规"].yzid].hyjg);
            Assert.Equal("R02", sheets[orders["血常规"].yzid].zxysid);
            List<sj_fybj_yzjl_hyjc_mx> items = bSjfybjyzjlhyjcmx.GetModelFilter("Y01", " and yzid='" + orders["血常规"].yzid + "' order by xh");
            // Items keep the LisMx order through xh, with jg from Result and pj from Evaluate.
            Assert.Equal(new[] { "白细胞:11.2:↑", "血红蛋白:125:" }, items.Select(m => m.xmmc + ":" + m.jg + ":" + m.pj));

            sj_fybj_yzjl_yxjc imaging = bSjfybjyzjlyxjc.GetModelFilter("Y01", visit).Single();
            // The imaging order takes the PACS KeyValue as its yzid.
            Assert.Equal("X" + id, imaging.yzid);
            Assert.Equal("宫内妊娠", imaging.yxjl);
            Assert.Equal("R02", imaging.zxysid);
            // After two sends there are three audit rows, one per added image, and still three
            // image rows.
            WaitFor(() => AuditRows("rz_sj_fybj_yzjl_yxjc_yx", id) == 3);
            List<sj_fybj_yzjl_yxjc_yx> images = bSjfybjyzjlyxjcyx.GetModelFilter("Y01", visit);
            Assert.Equal(3, images.Count);
            // Every image is saved as a file whose path under TestWeb.Root starts with
            // Photo/PACS/.
            Assert.All(images, i => Assert.True(i.img.StartsWith("Photo/PACS/") && System.IO.File.Exists(System.IO.Path.Combine(TestWeb.Root, i.img)), i.img));
            Assert.Equal(new byte[] { 137, 80, 78, 71 }, System.IO.File.ReadAllBytes(System.IO.Path.Combine(TestWeb.Root, images.Single(i => i.yxlx == "二进制").img)));
            // The http image was fetched once per send, so two requests.
            Assert.Equal(2, TestWeb.Received("/files/X" + id + ".png", from).Count);

            sj_fybj_yzjl_cfd prescription = bSjfybjyzjlcfd.GetModelFilter("Y01", visit).Single();
            Assert.Equal("CFC" + id, prescription.cfdh);
            Assert.Equal("产科门诊", prescription.cfksmc);
            Assert.Equal(2, bSjfybjyzjlcfdmx.GetModelFilter("Y01", " and cfid='" + prescription.cfid + "'").Count);
            // At the end the job posts the visit list to /his/HISOther.
            WaitFor(() => TestWeb.Received("/his/HISOther", from).Any(r => ((string)r["form"]["jzjlList"]).Contains("JZ" + id)));
        }

        [Fact]
        public void SolnonoLisAutoWrite_WritesResultsOfABusinessRecord_AndSyncsTheLabItemsIntoIt()
        {
            string id = NewId(), reg = "RG" + id, id2 = NewId();
            Visit(id, "DA" + id);
            Visit(id2, "DA" + id); // a second visit of the woman, without an order
            bSjfybjyzjl.Add(new sj_fybj_yzjl { yhid = "Y01", yzid = "YZ" + id, jzid = "JZ" + id, yzmc = "孕前检查", dwid = "D01", zt = 0 });
            bSjhjyybsxwv.Add(new sj_solnono_bsxwv { yhid = "Y01", sjid = "BS" + id, daid = "DA" + id, zt = 0 });
            Notice("LIS" + reg + "L1" + id);
            // Extra form pairs dyb=sj_solnono_bsxwv and dybid=BS+id name the row that the lab
            // values are written into.
            string[] record = { "dyb", "sj_solnono_bsxwv", "dybid", "BS" + id };

            AutoWrite("Solnono_BZ_IO_LisAutoWrite", "LIS", new[] { Lis(id, reg, "L1" + id, "孕前免疫", "血红蛋白", "HGB", "118", "", "白细胞", "WBC", "6.5", "", "乙肝表面抗原", "HBsAg", "阳性", "") }, record);
            object[] pacs = { Pacs(id, "X" + id, new { FileType = "http", File = StandIn + "/files/S" + id + ".png" }, new { FileType = "二进制", File = "\u0089PNG" }), Pacs(id2, "X" + id2) };
            AutoWrite("Solnono_BZ_IO_LisAutoWrite", "PACS", pacs, record);
            AutoWrite("Solnono_BZ_IO_LisAutoWrite", "PRE", new[] { Pre(id, "C" + id) }, record);

            // The values are copied into that row's xhdb, bxb and ygbmky_jg columns by
            // IndicatorCode, as 118, 6.5 and the text result.
            WaitFor(() => JDBGeneral.DbHelper.GetSingle("select sjid from " + JDBGeneral.DbHelper._FN + ".dbo.sj_solnono_bsxwv where sjid='BS" + id + "' and xhdb=118 and bxb=6.5 and ygbmky_jg='阳性'") != null);
            Assert.True(bSjhiswriteback.GetModel("Y01", "LIS" + reg + "L1" + id).GetState);
            // The lab sheet attaches to the existing order YZ+id instead of creating a new one.
            Assert.Equal("YZ" + id, bSjfybjyzjlhyjc.GetModelFilter("Y01", " and jzid='JZ" + id + "'").Single().yzid);
            WaitFor(() => bSjfybjyzjlyxjcyx.GetModelFilter("Y01", " and jzid='JZ" + id + "'").Count == 2
                && bSjfybjyzjlcfdmx.GetModelFilter("Y01", " and jzid='JZ" + id + "'").Count == 2);
            Assert.Equal("宫内妊娠", bSjfybjyzjlyxjc.GetModelFilter("Y01", " and jzid='JZ" + id + "'").Single().yxjl);
            // The second visit has no order, so its imaging sheet gets an empty yzid. It was sent
            // without images, so all image rows belong to the first visit.
            Assert.Equal("", bSjfybjyzjlyxjc.GetModelFilter("Y01", " and jzid='JZ" + id2 + "'").Single().yzid);
            Assert.Equal("YZ" + id, bSjfybjyzjlcfd.GetModelFilter("Y01", " and jzid='JZ" + id + "'").Single().yzid);

            // images sent again are updated, not added; a binary one keeps its bytes
            AutoWrite("Solnono_BZ_IO_LisAutoWrite", "PACS", pacs, record);
            // Two audit rows after two sends, one per added image.
            WaitFor(() => AuditRows("rz_sj_fybj_yzjl_yxjc_yx", id) == 2);
            List<sj_fybj_yzjl_yxjc_yx> images = bSjfybjyzjlyxjcyx.GetModelFilter("Y01", " and jzid='JZ" + id + "'");
            Assert.Equal(2, images.Count);
            Assert.Equal(new byte[] { 137, 80, 78, 71 }, System.IO.File.ReadAllBytes(System.IO.Path.Combine(TestWeb.Root, images.Single(i => i.yxlx == "二进制").img)));

            // a visit without an order after one with it, a result without a visit last, a value that is not a plain number:
            // each result keeps to its own visit, and the last visit's items are still synced into the record
            AutoWrite("Solnono_BZ_IO_LisAutoWrite", "LIS", new[] { Lis(id, reg, "L1" + id, "孕前免疫", "血红蛋白", "HGB", "118", ""),
                Lis(id2, "RG" + id2, "L2" + id2, "孕前免疫", "白细胞", "WBC", "<4", "", "血红蛋白", "HGB", "120", ""), Lis(id, "RGX" + id, "L3", "孕前免疫") }, record);
            // HGB 120 comes from the second visit's result, showing the record takes the last
            // matched visit's items.
            WaitFor(() => JDBGeneral.DbHelper.GetSingle("select sjid from " + JDBGeneral.DbHelper._FN + ".dbo.sj_solnono_bsxwv where sjid='BS" + id + "' and xhdb=120") != null);
            Assert.Equal("", bSjfybjyzjlhyjc.GetModelFilter("Y01", " and jzid='JZ" + id2 + "'").Single().yzid);
            // The first visit's lab sheet was rewritten once, by the resend of L1, which gives one
            // "edit" audit row.
            Assert.Equal(1, AuditRows("rz_sj_fybj_yzjl_hyjc", id, " and czlx='edit'"));
        }

        [Fact]
        public void FreeDataWriteBack_MakesTheFormsVisit_AndWritesItsLabResults()
        {
            string id = NewId();
            foreach (string key in new[] { "F1" + id, "F2" + id })
            {
                // The two form details, keyed F1 and F2, match the KeyValues of the two results
                // posted below.
                bSjfybjsqdmx.Add(new sj_fybj_sqdmx { yhid = "Y01", sqdh = "SQF" + id, yzid = key });
            }
            var sqd = new sj_fybj_sqd { yhid = "Y01", sqdh = "SQF" + id, daid = "DA" + id, dwid = "D01", ksmc = "婚前保健", sqdmc = "婚检", sqrq = DateTime.Now, zt = 0 };
            int from = TestWeb.LogLines();

            // The form itself is sent as JSON in ObjSqd and was not added beforehand; the job
            // saves it.
            string answer = TestWeb.Call("BZ_IO_FREEDATAWRITEBACK", null, TestWeb.Form("ObjSqd", JsonConvert.SerializeObject(sqd), "PatientId", "P" + id, "RegisterId", "RG" + id,
                "LisData", JsonConvert.SerializeObject(new[] { Lis(id, "RG" + id, "F1" + id, "血常规", "白细胞", "WBC", "2.1", "↓"), Lis(id, "RG" + id, "F2" + id, "血型", "ABO血型", "ABO", "A", "") })));

            Assert.Equal("回写接口触发完成", answer);
            // finish=1 on both details shows each result was written.
            WaitFor(() => bSjfybjsqdmx.GetModelFilter("Y01", " and sqdh='SQF" + id + "' and finish=1").Count == 2);
            sj_fybj_jzjl visit = bSjfybjjzjl.GetModelFilter("Y01", " and daid='DA" + id + "'").Single();
            // The job creates the visit and sets ghid and patientid from the posted RegisterId and
            // PatientId.
            Assert.Equal("RG" + id, visit.ghid);
            Assert.Equal("P" + id, visit.patientid);
            Assert.NotNull(bSjfybjsqd.GetModel("Y01", "SQF" + id));
            // Each order takes its form detail's yzid as its id.
            Assert.Equal(new[] { "F1" + id, "F2" + id }, bSjfybjyzjl.GetModelFilter("Y01", " and jzid='" + visit.jzid + "' order by yzid").Select(o => o.yzid));
            Assert.Equal("异常", bSjfybjyzjlhyjc.GetModelFilter("Y01", " and yzid='F1" + id + "'").Single().hyjg);
            Assert.Equal("A", bSjfybjyzjlhyjcmx.GetModelFilter("Y01", " and yzid='F2" + id + "'").Single().jg);
            // This job posts the visit list to /his/Other, not to /his/HISOther.
            WaitFor(() => TestWeb.Received("/his/Other", from).Any(r => ((string)r["form"]["jzjlList"]).Contains(visit.jzid)));
        }

        [Fact]
        public void BarcodeCreate_PostsTheFormWithTheArchivesPerson_BothOverloads()
        {
            string id = NewId();
            // The archive gives age 28, marriage status and doctor R01, but no sex.
            bSjycfjbzl.Add(new sj_ycf_jbzl { yhid = "Y01", ycfid = "DA" + id, xm = "赵" + id, nl = 28, jtzz_dqfhmc = "示例市东城区", hyzk = "已婚", jdysid = "R01", dwid = "D01", zt = 0 });
            int from = TestWeb.LogLines();

            BzInterFace.BZ_IO_BARCODECREATE(TestWeb.Czy(), "ycf", "K1", "DA" + id, "", "", "SQB1" + id, "血常规", "XCG", "2024-03-01");
            BzInterFace.BZ_IO_BARCODECREATE(TestWeb.Czy(), "ycf", "K1", "DA" + id, "", "", "SQB2" + id, "孕检", "YJ", "2024-03-01",
                JArray.Parse("[{yzid:'Y1',yzmc:'血常规'},{yzid:'Y2',yzmc:'尿常规'}]"));

            List<JObject> sent = TestWeb.Received("/his/LISBARCODE", from).Where(r => ((string)r["form"]["sqdh"]).EndsWith(id)).ToList();
            Assert.Equal(new[] { "SQB1" + id, "SQB2" + id }, sent.Select(r => (string)r["form"]["sqdh"]));
            // Both overloads post the same person fields: the name, age and status from the
            // archive, ksid from the call, ysid from the archive's doctor, 女 as xb although the
            // call passed an empty sex, and 岁 as nldw.
            Assert.All(sent, r => Assert.Equal("赵" + id + ":女:28:岁:已婚:K1:R01", string.Join(":", new[] { "xm", "xb", "nl", "nldw", "hyzt", "ksid", "ysid" }.Select(k => (string)r["form"][k]))));
            // The overload without items posts an empty items field; the other posts its array as
            // JSON text.
            Assert.Equal("", (string)sent[0]["form"]["items"]);
            Assert.Equal(2, JArray.Parse((string)sent[1]["form"]["items"]).Count);
            // An archive id with no row throws before anything is posted.
            Assert.Equal("未找到对应档案信息", Assert.Throws<Exception>(() =>
                BzInterFace.BZ_IO_BARCODECREATE(TestWeb.Czy(), "ycf", "K1", "none" + id, "", "", "SQB3" + id, "血常规", "XCG", "2024-03-01")).Message);
        }
    }
}
