using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;
using db;
using dbll;

namespace AppInterFace.Tests
{
    public class HisJobTests
    {
        private const string StandIn = "http://127.0.0.1:8098";

        private static string NewId()
        {
            return Guid.NewGuid().ToString("N").Substring(0, 12);
        }

        /// <summary>
        /// The jobs hand their work to a Task; waits until it shows
        /// </summary>
        private static void WaitFor(Func<bool> done)
        {
            for (int i = 0; i < 150 && !done(); i++)
            {
                Thread.Sleep(200);
            }
            Assert.True(done());
        }

        [Fact]
        public void WriteBack_StoresEachNoticeOnce_AndAsksForResults()
        {
            string reg = "RG" + NewId();
            var n1 = new { DataType = "LIS", PatientID = "P" + reg, RegisterId = reg, KeyValue = "K1", Number = "" };
            var n2 = new { DataType = "PACS", PatientID = "P" + reg, RegisterId = reg, KeyValue = "K2", Number = "MZ9" };
            int from = TestWeb.LogLines();
            JObject answer = JObject.Parse(TestWeb.Call("BZ_IO_WriteBack", null,
                TestWeb.Form("yhid", "Y01", "dwid", "D01", "list", JsonConvert.SerializeObject(new object[] { n1, n2, n1 }))));

            Assert.Equal("200", (string)answer["statusCode"]);
            List<sj_his_writeback> rows = bSjhiswriteback.GetModelFilter("Y01", " and RegisterId='" + reg + "' order by sjid");
            Assert.Equal(new[] { "LIS" + reg + "K1", "PACS" + reg + "K2" }, rows.Select(r => r.sjid));
            Assert.Equal("P" + reg, rows[0].Number);
            Assert.Equal("MZ9", rows[1].Number);
            Assert.All(rows, r => Assert.True(r.zt == 0 && !r.GetState && r.dwid == "D01"));
            WaitFor(() => TestWeb.Received("/his/HisResultLoad", from).Count > 0);
            Assert.Equal("D01", (string)TestWeb.Received("/his/HisResultLoad", from)[0]["form"]["dwid"]);

            // result loading asked for by hand
            from = TestWeb.LogLines();
            TestWeb.Call("BZ_IO_WriteResult", "yhid=Y01&dwid=D01", "");
            WaitFor(() => TestWeb.Received("/his/HisResultLoad", from).Count == 1);
            Assert.Equal("Y01", (string)TestWeb.Received("/his/HisResultLoad", from)[0]["form"]["yhid"]);
        }

        [Fact]
        public void PatienInfoUpdate_GivesEachRecentVisitItsOwnHisIds()
        {
            string id = NewId();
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
                bSjfybjjzjl.Add(new sj_fybj_jzjl { yhid = "Y01", jzid = "JZ" + id + i, daid = "YCF" + id + i, jzksmc = "产科门诊", jzrq = jzrq, jzyy = "测试妇幼保健院", jzyyid = "D01", dwid = "D01", zt = 0 });
            }
            int from = TestWeb.LogLines();

            Assert.Equal("就诊人匹配接口触发成功", TestWeb.Call("BZ_IO_PatienInfoUpdate", null, TestWeb.Form("yhid", "Y01", "dwid", "D01")));

            WaitFor(() => bSjfybjjzjl.GetModel("Y01", "JZ" + id + "1").ghid != null && bSjfybjjzjl.GetModel("Y01", "JZ" + id + "2").ghid != null);
            for (int i = 1; i <= 2; i++)
            {
                sj_fybj_jzjl jzjl = bSjfybjjzjl.GetModel("Y01", "JZ" + id + i);
                Assert.Equal("RG" + id + i, jzjl.ghid);
                Assert.Equal(patientIds[i - 1], jzjl.patientid);
                Assert.Equal(patientIds[i - 1], bSjfybjkxx.GetModel("Y01", "KX" + id + i, "D01").patientid);
            }
            JToken sent = TestWeb.Received("/his/HISPatien", from).First(r => (string)r["form"]["Name"] == "患者" + id + "2")["form"];
            Assert.Equal("110101199001010002", (string)sent["ContactID"]);
            Assert.Equal(jzrq.ToString("yyyy-MM-dd HH:mm:ss"), (string)sent["RegisterTime1"]);
        }

        [Fact]
        public void PatienList_PostsTheCallersParameters_AndReadsThePatients()
        {
            int from = TestWeb.LogLines();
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

            JObject found = BzInterFace.BZ_IO_LOADLISTDATA(TestWeb.Czy(), "SQ0001");
            JObject none = BzInterFace.BZ_IO_LOADLISTDATA(TestWeb.Czy(), "SQ-none");

            Assert.Equal("血常规", (string)found["data"][0]["InspectionItems"]);
            Assert.Equal(2, found["data"][0]["LisMx"].Count());
            Assert.Empty(none["data"]);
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
                messages.Add(BzInterFace.BZ_IO_BARCODEDELETE(TestWeb.Czy(), "SQD" + id + i));
            }

            Assert.StartsWith("条码BC" + id + "1已删除", messages[0]);
            Assert.StartsWith("条码BC" + id + "2已删除", messages[1]);
            Assert.Equal(new[] { "BC" + id + "1", "BC" + id + "2" },
                TestWeb.Received("/his/LISBARDELETE", from).Select(r => (string)r["form"]["barcode"]).Where(b => b.Contains(id)));
            Exception ex = Assert.Throws<Exception>(() => BzInterFace.BZ_IO_BARCODEDELETE(TestWeb.Czy(), "SQD" + id + "x"));
            Assert.Equal("未找到对应的申请单信息", ex.Message);
        }

        [Fact]
        public void LisCalls_WithoutInterfaceSettings_TellTheCaller()
        {
            loginCzy czy = TestWeb.Czy();
            czy.dwid = "D-none";
            int from = TestWeb.LogLines();

            Assert.Empty(BzInterFace.BZ_IO_PatienList(czy, new JArray()));
            Assert.Equal("未找到配置的接口信息", Assert.Throws<Exception>(() => BzInterFace.BZ_IO_LOADLISTDATA(czy, "SQ0001")).Message);
            Assert.Equal("未找到配置的接口信息", Assert.Throws<Exception>(() => BzInterFace.BZ_IO_BARCODEDELETE(czy, "SQ0001")).Message);
            Assert.Equal("未找到配置的接口信息", Assert.Throws<Exception>(() =>
                BzInterFace.BZ_IO_BARCODECREATE(czy, "m", "k", "d", "女", "", "SQ0001", "血常规", "XCG", "2024-03-01")).Message);
            Assert.Equal("未找到配置的接口信息", Assert.Throws<Exception>(() =>
                BzInterFace.BZ_IO_BARCODECREATE(czy, "m", "k", "d", "女", "", "SQ0001", "血常规", "XCG", "2024-03-01", new JArray())).Message);
            Assert.DoesNotContain(System.IO.File.ReadAllLines(TestWeb.StandInLog).Skip(from), l => l.Contains("D-none"));
        }
    }
}
