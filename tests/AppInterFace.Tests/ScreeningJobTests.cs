/*
 * Integration tests of the interface jobs. Each test calls a method through TestWeb with form
 * fields, or calls a class method directly. It then checks the rows written through dbll, the
 * report files and log text, or the outgoing requests TestWeb recorded. Keys built from NewId keep
 * each run's rows apart in the shared database. Tests that count requests first take
 * TestWeb.LogLines() and pass that value to Received, so only requests made after that point are
 * counted. The screening-result test uses WaitFor to wait for a log line before it asserts.
 */
using System;
using System.Collections.Generic;
using System.IO;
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
    public class ScreeningJobTests
    {
        /// <summary>
        /// Six results are sent for two screening registrations: HPV, TCT and pathology dated today
        /// for dj, and the same three dated two days ahead for djFuture. Today's results are saved,
        /// tagged in lasc_process, and their reports are downloaded and stored. The future-dated
        /// results are refused with a log message and leave their write-backs unmarked.
        /// </summary>
        [Fact]
        public void LascAutoWrite_SavesHpvTctPathology_DownloadsEachReport_AndRefusesFutureResults()
        {
            string id = NewId(), dj = "DJ" + id, djFuture = "DF" + id;
            string[] types = { "HPV", "TCT", "组织病理" };
            foreach (string d in new[] { dj, djFuture })
            {
                // lasc_process starts empty, so the tags asserted later can come only from this
                // run.
                bSjlascscdj.Add(new sj_lasc_scdj { yhid = "Y01", djid = d, lasc_gja = true, lasc_process = "", lasc_scdwid = "D01", lasc_scdwmc = "测试妇幼保健院", dwid = "D01" });
            }
            var items = new JArray();
            for (int i = 0; i < 2 * types.Length; i++) // 3-5 future-dated: 组织病理, TCT, HPV
            {
                // For i ≥ 3 the type index is 5 − i. For example, i = 4 gives index 1, which is
                // TCT on djFuture with barcode BC{id}4. For i < 3 the index is i and the
                // registration is dj.
                string d = i < types.Length ? dj : djFuture, type = types[i < types.Length ? i : 2 * types.Length - 1 - i], bc = "BC" + id + i;
                // Each write-back points at report file rep{id}{i}.pdf, which the download fetches
                // from /files/. GetImages is true only for today's three results.
                bSjlascwriteback.Add(new sj_lasc_writeback { yhid = "Y01", sjid = "WB" + id + i, Id = d, ReportType = type, AdiconBarcode = bc, GetImages = i < types.Length, ImgagesUrl = "rep" + id + i + ".pdf" });
                // Adds one specimen row per type and barcode. The job fills this row, for example
                // repidea for TCT below.
                bSjlascgjabbjl.Add(new sj_lasc_gja_bbjl { yhid = "Y01", djid = d, bblx = type, bbbh = bc });
                items.Add(JObject.FromObject(new
                {
                    sjid = "WB" + id + i, Id = d, ReportType = type, AdiconBarcode = bc, BARCODE = bc, RESULT = "阳性", EVEALUATE = "16",
                    REPORTDATE = (i < types.Length ? DateTime.Today : DateTime.Today.AddDays(2)).ToString("yyyy-MM-dd HH:mm:ss"),
                    DIADOCTOR = "R01", REPIDEA = "意见" + type, SEEINFO = "所见", SERVGRP = "液基薄层", TESTGROUP = "组", BZRESULT = "结果" + type
                }));
            }
            // The job logs to a text file under Log, named with today's date.
            string log = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log", "LASC_AUTO_DATA【" + DateTime.Now.ToString("yyyyMMdd") + "】.txt");
            // Reading from this offset skips text already in the log from earlier runs. A missing
            // file starts at offset 0.
            int logStart = File.Exists(log) ? File.ReadAllText(log).Length : 0;
            int from = TestWeb.LogLines();

            TestWeb.Call("BZ_IO_AutoWrite", null, TestWeb.Form("yhid", "Y01", "dwid", "D01", "resultData", items.ToString()));

            Func<string> newLog = () => File.Exists(log) ? File.ReadAllText(log).Substring(logStart) : "";
            // The wait ends on the refusal message for the last item in the list, i = 5, which is
            // HPV dated two days ahead.
            WaitFor(() => newLog().Contains("HPV写入异常:检查日期不能大于当前日期"));
            Assert.Contains("组织病理写入完成", newLog());
            Assert.Contains("宫颈细胞写入异常信息：报告日期不能大于当前日期", newLog());
            sj_lasc_gja_hpv hpv = bSjlascgjahpv.GetModel("Y01", dj);
            // hpv_fx comes from EVEALUATE and jcr from DIADOCTOR. hpv_lx gets a value that none of
            // the item's fields carried.
            Assert.Equal(new[] { "阳性", "HPV亚型", "16", "D01", "R01" }, new[] { hpv.hpv_jg, hpv.hpv_lx, hpv.hpv_fx, hpv.jcdwid, hpv.jcr });
            sj_lasc_gja_gjxb gjxb = bSjlascgjagjxb.GetModel("Y01", dj);
            // tbs comes from BZRESULT, and jcdwmc comes from the registration's lasc_scdwmc.
            Assert.Equal(new[] { "液基/薄层细胞学检查", "结果TCT", "测试妇幼保健院" }, new[] { gjxb.qcfs, gjxb.tbs, gjxb.jcdwmc });
            // The stored diagnostician is a name, although the item sent only DIADOCTOR R01.
            Assert.Equal("张医生", bSjlascgjablzd.GetModel("Y01", dj).zdr);
            Assert.Equal("结果组织病理", bSjlascgjazdjl.GetModel("Y01", dj).zdjl);
            // There is one tag per saved type, in the order HPV, TCT, pathology.
            Assert.Equal("[HPV检查][宫颈细胞检查][组织病理]", bSjlascscdj.GetModel("Y01", dj).lasc_process);
            Assert.Equal("意见TCT", bSjlascgjabbjl.GetModel("Y01", dj, "TCT", "BC" + id + 1).repidea);
            // Only the three saved results have GetStatus set.
            Assert.Equal(new[] { true, true, true, false, false, false }, Enumerable.Range(0, 6).Select(i => bSjlascwriteback.GetModel("Y01", "WB" + id + i).GetStatus));
            // each report writes back as a file under REPORTS/ and a picture row; three downloads in a row (Mono keeps two connections a host)
            string[] tables = { "sj_lasc_gja_hpv", "sj_lasc_gja_gjxb", "sj_lasc_gja_blzd" };
            for (int i = 0; i < types.Length; i++)
            {
                // The report folder is named by type and the file by registration and barcode. For
                // example, i = 0 gives REPORTS/HPV/DJ{id}_BC{id}0.pdf.
                string url = "REPORTS/" + types[i] + "/" + dj + "_BC" + id + i + ".pdf";
                // The picture row is looked up by the type's result table and the registration.
                Assert.Equal(url, bSjphotoimg.GetModel("Y01", tables[i], dj).httpurl);
                // The stored file starts with the PDF header, which shows it holds the downloaded
                // report.
                Assert.StartsWith("%PDF", File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, url)));
                // Each report was fetched exactly once after the count taken before the call.
                Assert.Single(TestWeb.Received("/files/rep" + id + i + ".pdf", from));
            }
            // the future-dated results are not saved, and their write-backs stay unmarked (above)
            Assert.Null(bSjlascgjahpv.GetModel("Y01", djFuture));
            // lasc_process is still empty, because no tag was added for a refused result.
            Assert.Equal("", bSjlascscdj.GetModel("Y01", djFuture).lasc_process);
        }

        /// <summary>
        /// Two entry points take lab results: the first finds each form by sqdh, the second by tmh.
        /// Through the form's dybid, the results update either the screening records (fkjc, hpv) or
        /// the men's and women's pre-pregnancy records. Every matching write-back is marked as
        /// taken.
        /// </summary>
        [Fact]
        public void GaQaLisAutoWrite_UpdateScreeningAndPrePregnancyRecords_AndMarkTheWriteBack()
        {
            string id = NewId();
            // Builds one result line from an item name, an item code and a result text.
            Func<string, string, string, JObject> mx = (xmmc, ywsx, result) => new JObject { ["xmmc"] = xmmc, ["ywsx"] = ywsx, ["result"] = result };
            for (int i = 0; i < 5; i++)
            {
                // Each form SQ{id}i links to business record DY{id}i through dybid.
                bSjfybjsqd.Add(new sj_fybj_sqd { yhid = "Y01", sqdh = "SQ" + id + i, dybid = "DY" + id + i, dwid = "D01", zt = 0 });
                // Ga: key SOLNONO + sqdh + last 4 of tmh; Qa finds the form by tmh: key SOLNONO + tmh + last 4 of sqdh
                string key = i < 2 ? "SOLNONO" + "SQ" + id + i + "000" + i : "SOLNONO" + "SQ" + id + i + "X00" + i;
                // GetState starts false, so the last assertion shows that the job marked it.
                bSjhiswriteback.Add(new sj_his_writeback { yhid = "Y01", sjid = key, DataType = "SOLNONO", GetState = false, dwid = "D01", zt = 0 });
            }
            foreach (int i in new[] { 0, 2 })
            {
                // Only forms 0 and 2 have screening records. Their HPV result starts negative, so
                // the test can show it is overwritten.
                bSjlascgjafkjc.Add(new sj_lasc_gja_fkjc { yhid = "Y01", djid = "DY" + id + i });
                bSjlascgjahpv.Add(new sj_lasc_gja_hpv { yhid = "Y01", djid = "DY" + id + i, hpv_jg = "阴性" });
            }
            // Form 1 gets a men's record, and forms 3 and 4 get women's records.
            bSjhjyybsxwn.Add(new sj_solnono_bsxwn { yhid = "Y01", sjid = "DY" + id + 1 });
            bSjhjyybsxwv.Add(new sj_solnono_bsxwv { yhid = "Y01", sjid = "DY" + id + 3 });
            bSjhjyybsxwv.Add(new sj_solnono_bsxwv { yhid = "Y01", sjid = "DY" + id + 4 });
            JArray lasc = new JArray(mx("清洁度", "QJD", "II度"), mx("滴虫", "DC", "阴性"), mx("HPV", "HPV16", "阳性"));
            JArray pre = new JArray(mx("HIV", "HIV", "-"), mx("乙肝表面抗原", "HBsAg", "+"), mx("梅毒", "TP-Ab", "阴性"), mx("谷丙", "ALT", "52"));
            var ga = new JObject
            {
                ["statusCode"] = "200",
                ["data"] = new JArray(
                    new JObject { ["sqdlx"] = "两癌筛查", ["sqdh"] = "SQ" + id + 0, ["tmh"] = "TM0000", ["listmx"] = lasc },
                    new JObject { ["sqdlx"] = "孕前优生男", ["sqdh"] = "SQ" + id + 1, ["tmh"] = "TM0001", ["listmx"] = pre })
            };
            // This batch carries forms 4, 2 and 3, with tmh holding the form number.
            var qa = new JObject
            {
                ["statusCode"] = "200",
                ["data"] = new JArray(
                    new JObject { ["sqdlx"] = "孕前优生女", ["tmh"] = "SQ" + id + 4, ["sqdh"] = "AX004", ["listmx"] = new JArray(mx("谷丙", "ALT", "<5")) }, // not a plain number
                    new JObject { ["sqdlx"] = "初筛", ["tmh"] = "SQ" + id + 2, ["sqdh"] = "AX002", ["listmx"] = lasc },
                    new JObject { ["sqdlx"] = "孕前优生女", ["tmh"] = "SQ" + id + 3, ["sqdh"] = "AX003", ["listmx"] = pre })
            };

            // Both calls send the same user, unit and DataType, each with its own JSON batch.
            foreach (var call in new[] { Tuple.Create("Ga_BZ_IO_LisAutoWrite", ga), Tuple.Create("Qa_BZ_IO_LisAutoWrite", qa) })
            {
                string answer = TestWeb.Call(call.Item1, null, TestWeb.Form("yhid", "Y01", "dwid", "D01", "DataType", "SOLNONO", "resultData", call.Item2.ToString()));
                Assert.Equal("200", (string)JObject.Parse(answer)["statusCode"]);
            }

            foreach (int i in new[] { 0, 2 })
            {
                sj_lasc_gja_fkjc fkjc = bSjlascgjafkjc.GetModel("Y01", "DY" + id + i);
                // QJD and DC fill the two fkjc fields, and the HPV line overwrites the earlier
                // negative result.
                Assert.Equal(new[] { "II度", "阴性", "阳性" }, new[] { fkjc.fmw_qjd, fkjc.fmw_dc, bSjlascgjahpv.GetModel("Y01", "DY" + id + i).hpv_jg });
            }
            sj_solnono_bsxwn n = bSjhjyybsxwn.GetModel("Y01", "DY" + id + 1);
            // HIV '-' is stored as 阴性 and HBsAg '+' as 阳性. ALT 52 sets zam to 异常.
            Assert.Equal(new[] { "有", "阴性", "阳性", "阴性", "异常" }, new[] { n.hivzx, n.hivsc, n.hbsag, n.mdscjg, n.zam });
            sj_solnono_bsxwv v = bSjhjyybsxwv.GetModel("Y01", "DY" + id + 3);
            Assert.Equal(new[] { "阴性", "阳性", "阴性" }, new[] { v.hivsc, v.hbsag, v.mdscjg });
            // When ALT is a plain number, it is stored in gbzam as a decimal.
            Assert.Equal(52m, v.gbzam);
            // A non-numeric ALT is kept as text in zam_yc.
            Assert.Equal("<5", bSjhjyybsxwv.GetModel("Y01", "DY" + id + 4).zam_yc);
            // The prefix covers all five keys, so each write-back was marked by one of the two
            // calls.
            Assert.All(bSjhiswriteback.GetModelFilter("Y01", " and sjid like 'SOLNONOSQ" + id + "%'"), w => Assert.True(w.GetState));
        }

        /// <summary>
        /// Makes three sends. The first is a list of four messages for unit D01. The second is a
        /// ywtz send with no list, which alerts the unit's configured number. The third is the same
        /// list for a unit without a gateway address. Only messages the gateway accepts mark their
        /// notices as sent. The unit without a gateway logs an exception and posts nothing.
        /// </summary>
        [Fact]
        public void GmsSend_SendsEachMessage_MarksTheSentOnes_AlertsTheUnitsNumber_AndLogsAMissingGateway()
        {
            string id = NewId();
            var list = new JArray();
            string[] mobiles = { "13800000011", "", "123", "13800000012" }; // "": the gateway answers nothing; "123": a refusal without taskID
            for (int i = 0; i < mobiles.Length; i++)
            {
                // Adds one unsent notice per message, with the message key as its yyid.
                bSjfybjyytz.Add(new sj_fybj_yytz { yhid = "Y01", yyid = "YY" + id + i, send = false, dwid = "D01", zt = 0 });
                // dyb names the table whose row is marked once the message is accepted.
                list.Add(new JObject { ["mobileNumber"] = mobiles[i], ["content"] = "预约提醒" + i, ["key"] = "YY" + id + i, ["dyb"] = "sj_fybj_yytz" });
            }
            // This setting row gives unit D01 the number that receives the alert.
            JDBGeneral.DbHelper.ExecuteSqlTran(new System.Collections.ArrayList { JDBGeneral.DbHelper.CreateCommand("insert into dm_xtgl_xtsz_local (yhid, dwid, dm, dqz) values ('Y01', 'D01', '109042', @dqz)",
                new Dictionary<string, object> { { "dqz", "13900000009" } }) });
            int from = TestWeb.LogLines();

            TestWeb.Call("GmsSend", null, TestWeb.Form("yhid", "Y01", "dwid", "D01", "gmsList", list.ToString()));
            TestWeb.Call("GmsSend", null, TestWeb.Form("yhid", "Y01", "dwid", "D01", "type", "ywtz"));
            TestWeb.Call("GmsSend", null, TestWeb.Form("yhid", "Y01", "dwid", "DX" + id, "gmsList", list.ToString()));

            List<JObject> sent = TestWeb.Received("/his/gsm", from);
            // Five requests arrive in order: the four list messages, including the empty and
            // malformed numbers, then the alert. The third call adds no request.
            Assert.Equal(new[] { "13800000011", "", "123", "13800000012", "13900000009" }, sent.Select(s => (string)s["form"]["mobile"]));
            // The platform signature is appended to each content.
            Assert.Equal("预约提醒0【示例平台】", (string)sent[0]["form"]["content"]);
            Assert.Equal("测试妇幼保健院接口停止超过三天,请及时进行排查【示例平台】", (string)sent[4]["form"]["content"]);
            // Only messages 0 and 3 were accepted, so only their notices are marked as sent.
            Assert.Equal(new[] { true, false, false, true }, Enumerable.Range(0, 4).Select(i => bSjfybjyytz.GetModel("Y01", "YY" + id + i).send));
            // Exactly one exception row is stored for the unit without a gateway.
            rz_excption rz = bRzexcption.GetModelFilter("Y01", " and dwid='DX" + id + "'").Single();
            Assert.Equal("GmsSend", rz.method);
            Assert.Contains("没有找到短信接口地址", rz.exmsg);
        }

        /// <summary>
        /// Each ywlb and czfs pair is forwarded to a fixed path, and that path's answer is returned
        /// as the method's result.
        /// </summary>
        [Fact]
        public void SolnonoAndBranebexWrite_ForwardEachPairToItsPath_AndReturnTheAnswer()
        {
            string xm = "王 " + NewId(); // spaces in values are kept
            int from = TestWeb.LogLines();
            // Posts the operator id, the department id and a data JSON holding ywlb, czfs and xm,
            // then parses the answer.
            Func<string, string, string, JObject> call = (method, ywlb, czfs) => JObject.Parse(TestWeb.Call(method, null,
                TestWeb.Form("czyid", "R01", "czyksid", "K01", "data", JsonConvert.SerializeObject(new { ywlb, czfs, xm }))));

            JObject saved = call("BZ_IO_SolnonoWrite", "jbzl", "add");
            Assert.Equal(new[] { "200", xm }, new[] { (string)saved["statusCode"], (string)saved["data"]["xm"] });
            // The operator, the department and czfs arrive as separate form fields on the
            // forwarded request.
            JObject form = (JObject)TestWeb.Received("/api/Solnono/jbzlSaveCallBack", from).Single()["form"];
            Assert.Equal(new[] { "R01", "K01", "add" }, new[] { (string)form["czyid"], (string)form["czyksid"], (string)form["czfs"] });
            // "borwse" is sent with this spelling and reaches the search path. The search's first
            // result carries the saved id.
            Assert.Equal((string)saved["data"]["id"], (string)call("BZ_IO_SolnonoWrite", "jbzl", "borwse")["data"].Single()["id"]);
            Assert.Single(TestWeb.Received("/api/Solnono/SolnonoJdycfSearch", from));
            // A 400 answer from the path is passed back, and the request was still sent once.
            Assert.Equal("400", (string)call("BZ_IO_SolnonoWrite", "zysf", "delete")["statusCode"]);
            Assert.Single(TestWeb.Received("/api/Solnono/zysfDelete", from));
            // This pair's answer carries a failure message.
            Assert.Equal("数据回写失败", (string)call("BZ_IO_SolnonoWrite", "pgbg", "read")["message"]);

            Assert.Equal(xm, (string)call("BZ_IO_BranebexWrite", "ttxx", "add")["data"]["xm"]);
            Assert.Single(TestWeb.Received("/api/Galberel/ttSave", from));
            Assert.Equal(xm, (string)call("BZ_IO_BranebexWrite", "ttxx", "borwse")["data"].Single()["xm"]);
            Assert.Single(TestWeb.Received("/api/Galberel/mzhsTtSearch", from));
            Assert.Equal("200", (string)call("BZ_IO_BranebexWrite", "ttcy", "borwse")["statusCode"]);
            Assert.Single(TestWeb.Received("/api/Galberel/ttMemberList", from));
        }

        [Fact]
        public void SolnonoHttpPost_PostsTheNonEmptyFieldsAsAForm()
        {
            string xm = "李 " + NewId();
            int from = TestWeb.LogLines();
            // bz is empty, so it is expected to be left out of the post.
            string answer = SolnonoInterFace.HttpPost(StandIn + "/api/Solnono/pgbgSave", new Dictionary<string, string> { { "ywlb", "pgbg" }, { "xm", xm }, { "bz", "" } });
            Assert.Equal(xm, (string)JObject.Parse(answer)["data"]["xm"]);
            JObject form = (JObject)TestWeb.Received("/api/Solnono/pgbgSave", from).Single()["form"];
            // Only the non-empty fields arrive, in the order they were given.
            Assert.Equal(new[] { "ywlb", "xm" }, form.Properties().Select(p => p.Name));
        }

        [Fact]
        public void XsescWriteBackJbsj_MarksEachCardSent()
        {
            string id = NewId();
            for (int i = 0; i < 3; i++)
            {
                bSjxsescsyxk.Add(new sj_xsesc_syxk { yhid = "Y01", syid = "SY" + id + i, bh = "BH" + id + i, fszt = "0", zt = 0 });
            }
            // Sends three ids in one comma-separated list. SY{id}9 matches no card.
            JObject answer = JObject.Parse(TestWeb.Call("writeBackJbsj", null, TestWeb.Form("yhid", "Y01", "keyValue", "SY" + id + "0,SY" + id + "2,SY" + id + "9")));
            Assert.Equal("200", (string)answer["statusCode"]);
            // Cards 0 and 2 change from "0" to "1". Card 1 is untouched, and the missing id does
            // not prevent the 200 answer.
            Assert.Equal(new[] { "1", "0", "1" }, Enumerable.Range(0, 3).Select(i => bSjxsescsyxk.GetModel("Y01", "SY" + id + i).fszt));
        }

        [Fact]
        public void XsescWriteLoadResult_FlagsTshAndPku_AndRecallsOnAnyPositive()
        {
            string id = NewId();
            // card 0: TSH positive only; card 1: PKU positive only; card 2: both negative; card 3: TSH only, no conclusion yet
            decimal[][] values = { new[] { 9.5m, 1.2m }, new[] { 3m, 2.1m }, new[] { 3m, 1.2m }, new[] { 8m } };
            var datalist = new JArray();
            for (int i = 0; i < values.Length; i++)
            {
                bSjxsescsyxk.Add(new sj_xsesc_syxk { yhid = "Y01", syid = "SY" + id + i, bh = "BH" + id + i, zt = 0 });
                // A1 holds the card's bh, C4 the test name and C6 the value.
                datalist.Add(new JObject { ["A1"] = "BH" + id + i, ["C4"] = "Neonatal hTSH", ["C6"] = values[i][0].ToString() });
                // Card 3 gets no PKU line.
                if (values[i].Length > 1) datalist.Add(new JObject { ["A1"] = "BH" + id + i, ["C4"] = "PKU", ["C6"] = values[i][1].ToString() });
            }
            JObject answer = JObject.Parse(TestWeb.Call("writeLoadResult", null, TestWeb.Form("yhid", "Y01", "datalist", datalist.ToString())));

            Assert.Equal("200", (string)answer["statusCode"]);
            sj_xsesc_syxk[] cards = Enumerable.Range(0, 4).Select(i => bSjxsescsyxk.GetModel("Y01", "SY" + id + i)).ToArray();
            // ch holds the TSH value.
            Assert.Equal(new[] { 9.5m, 3m, 3m, 8m }, cards.Select(c => c.ch));
            // TSH 9.5 and 8 are positive, and 3 is negative.
            Assert.Equal(new[] { "阳性", "阴性", "阴性", "阳性" }, cards.Select(c => c.ch_jg));
            // PKU 2.1 is positive and 1.2 is negative. Card 3 has no PKU result.
            Assert.Equal(new[] { "阴性", "阳性", "阴性", null }, cards.Select(c => c.pku_jg));
            // Any positive result recalls the card, two negatives give 正常, and card 3 without PKU
            // gets no conclusion.
            Assert.Equal(new[] { "召回复查", "召回复查", "正常", null }, cards.Select(c => c.jcjl));
        }

        [Fact]
        public void XsescUploadDescriptors_CarryTheConfiguredAddress()
        {
            JObject sql = JObject.Parse("{\"method\":\"jbzl\",\"type\":\"insert\",\"sqlList\":[\"select 1\",\"select 2\"]}");
            string msg;
            // Both calls share msg, so the value asserted later comes from the upload call.
            JObject write = JObject.Parse(XsescInterFace.writeJbzlxx(TestWeb.Czy(), sql, out msg));
            JObject upload = JObject.Parse(XsescInterFace.uploadSyxkxx(TestWeb.Czy(), sql, out msg));
            // api is the configured address plus the method's path. method and type come from the
            // input.
            Assert.Equal(new[] { StandIn + "/his/XsescWrite", "jbzl", "insert" }, new[] { (string)write["api"], (string)write["method"], (string)write["type"] });
            // sqlList passes through with both statements.
            Assert.Equal(2, write["sqlList"].Count());
            Assert.Equal(StandIn + "/his/XsescUpload", (string)upload["api"]);
            Assert.Equal("数据获取成功", msg);
            // a unit without the setting gets no descriptor
            loginCzy other = TestWeb.Czy();
            other.dwid = "D99";
            // Unit D99 has no configured address, so the method returns an empty string.
            Assert.Equal("", XsescInterFace.uploadSyxkxx(other, sql, out msg));
        }
    }
}
