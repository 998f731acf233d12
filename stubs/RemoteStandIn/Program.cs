// RemoteStandIn: a stand-in for the remote systems the back end calls but that can't be had here
// (hospital HIS/LIS/PACS interfaces, SMS gateway, WeChat push,
// chronic-disease Solnono/Galberel API, picture and report downloads). Test and development use only.
//
//   mono RemoteStandIn.exe <port> <data.json> <log file> [files dir]
//
// Listens on http://127.0.0.1:<port>/. Answers come from the request plus the data file (patients,
// departments, doctors, priceItems, lisResults, pacsResults; "{base}" in it becomes http://127.0.0.1:<port>).
// Every request is appended to the log file as one JSON line:
//   {"time","method","path","query":{..},"contentType","body":"raw text","form":{..}|null,"json":..|null,"status":200,"response":"..."}
// JSON answers are always HTTP 200 with {"statusCode":"200"|"400","message":..,"data":..} (the callers' HttpHelper
// throws on non-2xx, so a refusal is statusCode "400" in the body); unknown paths and missing files are HTTP 404.
//
// Paths (dm_xtgl_iosetting.ioaddress rows point at /his/<ioprop>; form posts, UTF-8):
//   POST /his/HISPatien       BZ_IO_PatienList, BZ_IO_PatienInfoUpdate: data = patients filtered by every posted field
//                             a patient has (Name: contains, others: equal) and RegisterTime1 <= RegisterTime < RegisterTime2
//   POST /his/HISCreatPatien  BZ_CreatePatiten: needs Name|xm; adds a patient, data = posted fields + PatientID + Number
//   POST /his/HISDepartment   BZ_DepartMentList: departments, departmentName contains, type equal unless "0"/empty
//   POST /his/HISDoctor       BZ_DoctorList: doctors of departmentId (all when empty)
//   POST /his/HISPriceList    BZ_GetPriceList: priceItems, name contains (itemName/itemCode), type equal unless "0"/empty
//   POST /his/HisResultLoad   BZ_IO_WriteResult: data = {LIS:[lisResults], PACS:[pacsResults]} filtered by posted PatientID/RegisterId/AppNo
//   POST /his/LISDATALOAD     BZ_IO_LOADLISTDATA: data = lisResults whose AppNo = sqdh (sqdh required)
//   POST /his/LISBARCODE      BZ_IO_BARCODECREATE: needs sqdh; data = {barcode:"BC"+sqdh, sqdh, xm, itemCount}
//   POST /his/LISBARDELETE    BZ_IO_BARCODEDELETE: needs barcode; message says deleted (and whether this run made it)
//   POST /his/HISOther        otherInterfaceTrigger: jzjlList -> data = {count, jzids}
//   POST /his/Other           otheTrigger (jzjlList, as above) and BZ_IO_hydkd (no jzjlList): data = posted fields + orderNo;
//                             BZ_IO_hydkdYh (JSON body object): data = body + applyNo
//   POST /his/WxMsgPush       Bz_WeChateMessageSend: needs openid and code; data = {msgid, openid, code}
//   POST /his/gsm             GmsInterFace SMS gateway (JSON, as GmsInterFace parses it):
//                             {returnstatus:"Success"|"Faild", message, remainpoint, taskID, successCounts}; a refusal
//                             has no taskID and successCounts; no mobile at all: an empty body
//   POST /api/Solnono/<name>, /api/Galberel/<name> SolnonoInterFace (base URL -> http://127.0.0.1:<port>): records kept per
//        posted ywlb; *Save*/*SaveCallBack save (key: id|sjid|<ywlb>id, else a new id), *Delete remove, others search
//   GET  /files/<name>        file from [files dir] if there, else generated: *.pdf a one-page PDF, anything else a PNG
//                             (PACS image URLs, LASCIMG report base: ioaddress "http://127.0.0.1:<port>/files/")
//   GET  /                    this list as JSON
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace RemoteStandIn
{
    public static class Program
    {
        static readonly object Sync = new object();
        static readonly Encoding Utf8 = new UTF8Encoding(false);
        static readonly HashSet<string> Meta = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
            { "dwid", "dwmc", "yhid", "ioaddress", "iotype", "ioprop", "userName", "userStoken", "databasename", "io_v_tbname",
              "czfs", "czyid", "czyksid", "ywlb" };
        static JObject Data;
        static string LogFile, FilesDir, Base;
        static int Counter;
        static int SmsBalance = 10000;
        static readonly HashSet<string> Barcodes = new HashSet<string>();
        static readonly Dictionary<string, List<JObject>> Records = new Dictionary<string, List<JObject>>(StringComparer.OrdinalIgnoreCase);

        public static int Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.Error.WriteLine("usage: mono RemoteStandIn.exe <port> <data.json> <log file> [files dir]");
                return 2;
            }
            int port = int.Parse(args[0]);
            Base = "http://127.0.0.1:" + port;
            Data = (JObject)Parse(File.ReadAllText(args[1], Utf8).Replace("{base}", Base));
            LogFile = Path.GetFullPath(args[2]);
            FilesDir = args.Length > 3 ? Path.GetFullPath(args[3]) : null;
            var listener = new HttpListener();
            listener.Prefixes.Add(Base + "/");
            listener.Start();
            Console.WriteLine("RemoteStandIn listening on " + Base + "/");
            while (true)
            {
                HttpListenerContext ctx = listener.GetContext();
                ThreadPool.QueueUserWorkItem(_ => Handle(ctx));
            }
        }

        class Req
        {
            public string Method, Path, ContentType, Body;
            public Dictionary<string, string> Query, Form, P; // P = query + form
            public JToken Json;
            public string this[string key] { get { string v; return P.TryGetValue(key, out v) ? v : ""; } }
        }

        static void Handle(HttpListenerContext ctx)
        {
            var q = new Req();
            int status = 200;
            string responseText = null;
            byte[] bytes;
            string type = "application/json; charset=utf-8";
            try
            {
                q.Method = ctx.Request.HttpMethod;
                q.Path = Uri.UnescapeDataString(ctx.Request.Url.AbsolutePath);
                q.ContentType = ctx.Request.ContentType ?? "";
                using (var r = new StreamReader(ctx.Request.InputStream, Utf8)) q.Body = r.ReadToEnd();
                q.Query = ParseForm(ctx.Request.Url.Query.TrimStart('?'));
                string trimmed = q.Body.TrimStart();
                if (q.ContentType.Contains("json") || trimmed.StartsWith("{") || trimmed.StartsWith("["))
                {
                    try { q.Json = Parse(q.Body); } catch (JsonException) { }
                }
                if (q.Json == null && q.Body.Length > 0) q.Form = ParseForm(q.Body);
                q.P = new Dictionary<string, string>(q.Query, StringComparer.OrdinalIgnoreCase);
                if (q.Form != null) foreach (var kv in q.Form) q.P[kv.Key] = kv.Value;

                object answer;
                lock (Sync) answer = Route(q);
                if (answer == null) { status = 404; answer = Reply("404", "no such path: " + q.Path, null); }
                if (answer is Tuple<string, byte[]> file) { type = file.Item1; bytes = file.Item2; }
                else { responseText = ((JToken)answer).ToString(Formatting.None); bytes = Utf8.GetBytes(responseText); }
            }
            catch (Exception ex)
            {
                status = 500;
                responseText = Reply("500", ex.Message, null).ToString(Formatting.None);
                bytes = Utf8.GetBytes(responseText);
            }
            try
            {
                Log(q, status, responseText);
                ctx.Response.StatusCode = status;
                ctx.Response.ContentType = type;
                ctx.Response.ContentLength64 = bytes.Length;
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
            catch (Exception ex) { Console.Error.WriteLine(ex.Message); }
        }

        static object Route(Req q)
        {
            string[] seg = q.Path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (seg.Length == 0) return Index();
            string first = seg[0].ToLowerInvariant();
            if (first == "files" && seg.Length > 1) return ServeFile(string.Join("/", seg.Skip(1)));
            if (first == "his" && seg.Length == 2) return His(seg[1].ToLowerInvariant(), q);
            if (first == "api" && seg.Length == 3)
            {
                if (seg[1].Equals("Solnono", StringComparison.OrdinalIgnoreCase) || seg[1].Equals("Galberel", StringComparison.OrdinalIgnoreCase))
                    return Solnono(seg[1], seg[2], q);
            }
            return null;
        }

        static JObject Index()
        {
            return Reply("200", "RemoteStandIn", new JArray(
                "/his/HISPatien", "/his/HISCreatPatien", "/his/HISDepartment", "/his/HISDoctor", "/his/HISPriceList",
                "/his/HisResultLoad", "/his/LISDATALOAD", "/his/LISBARCODE", "/his/LISBARDELETE", "/his/HISOther", "/his/Other",
                "/his/WxMsgPush", "/his/gsm", "/api/Solnono/<name>", "/api/Galberel/<name>", "/files/<name>"));
        }

        // ---------------------------------------------------------------- HIS / LIS / PACS, WeChat, SMS
        static object His(string prop, Req q)
        {
            switch (prop)
            {
                case "hispatien":
                    return Reply("200", "ok", new JArray(List("patients").Where(p => PatientMatches(p, q))));
                case "hiscreatpatien":
                {
                    string name = First(q, "Name", "xm", "PatientName");
                    if (name == "") return Reply("400", "Name (or xm) is required", null);
                    string idCard = First(q, "ContactID", "sfz_hm", "IdCard", "idCard");
                    int n = ++Counter;
                    var p = new JObject();
                    foreach (var kv in q.P) if (!Meta.Contains(kv.Key)) p[kv.Key] = kv.Value;
                    p["Name"] = name;
                    p["PatientID"] = "P" + (idCard.Length >= 6 ? idCard.Substring(idCard.Length - 6) : DateTime.Now.ToString("yyMMdd")) + n.ToString("D3");
                    p["Number"] = "C" + DateTime.Now.ToString("yyMMdd") + n.ToString("D4");
                    Table("patients").Add(p);
                    return Reply("200", "建卡成功", p);
                }
                case "hisdepartment":
                {
                    string name = q["departmentName"], type = q["type"];
                    return Reply("200", "ok", new JArray(List("departments").Where(d =>
                        Str(d, "departmentName").Contains(name) && (type == "" || type == "0" || Str(d, "type") == type))));
                }
                case "hisdoctor":
                {
                    string dep = q["departmentId"];
                    return Reply("200", "ok", new JArray(List("doctors").Where(d => dep == "" || Str(d, "departmentId") == dep)));
                }
                case "hispricelist":
                {
                    string name = q["name"], type = q["type"];
                    return Reply("200", "ok", new JArray(List("priceItems").Where(i =>
                        (Str(i, "itemName").Contains(name) || Str(i, "itemCode").Contains(name)) && (type == "" || type == "0" || Str(i, "type") == type))));
                }
                case "hisresultload":
                {
                    Func<JObject, bool> f = r => new[] { "PatientID", "RegisterId", "AppNo" }.All(k => q[k] == "" || Str(r, k) == q[k]);
                    return Reply("200", "ok", new JObject { ["LIS"] = new JArray(List("lisResults").Where(f)), ["PACS"] = new JArray(List("pacsResults").Where(f)) });
                }
                case "lisdataload":
                {
                    string sqdh = q["sqdh"];
                    if (sqdh == "") return Reply("400", "sqdh is required", null);
                    var found = new JArray(List("lisResults").Where(r => Str(r, "AppNo") == sqdh));
                    return Reply("200", found.Count > 0 ? "ok" : "no results for " + sqdh, found);
                }
                case "lisbarcode":
                {
                    string sqdh = q["sqdh"];
                    if (sqdh == "") return Reply("400", "sqdh is required", null);
                    string barcode = "BC" + sqdh;
                    Barcodes.Add(barcode);
                    int items = 0;
                    try { if (q["items"] != "") items = ((JArray)Parse(q["items"])).Count; } catch (Exception) { }
                    return Reply("200", "条码生成成功", new JObject { ["barcode"] = barcode, ["sqdh"] = sqdh, ["xm"] = q["xm"], ["itemCount"] = items });
                }
                case "lisbardelete":
                {
                    string barcode = q["barcode"];
                    if (barcode == "") return Reply("400", "barcode is required", null);
                    bool known = Barcodes.Remove(barcode);
                    return Reply("200", "条码" + barcode + "已删除" + (known ? "" : "(not made by this stand-in)"), new JObject { ["barcode"] = barcode, ["known"] = known });
                }
                case "hisother":
                case "other":
                {
                    if (prop == "other" && q.Json is JObject) return MedicalApply(q);
                    if (q.P.ContainsKey("jzjlList"))
                    {
                        JArray list;
                        try { list = (JArray)Parse(q["jzjlList"]); } catch (Exception) { return Reply("400", "jzjlList is not a JSON array", null); }
                        return Reply("200", "received " + list.Count, new JObject { ["count"] = list.Count, ["jzids"] = new JArray(list.OfType<JObject>().Select(j => Str(j, "jzid"))) });
                    }
                    if (prop == "hisother") return Reply("400", "jzjlList is required", null);
                    var order = new JObject();
                    foreach (var kv in q.P) if (!Meta.Contains(kv.Key)) order[kv.Key] = kv.Value;
                    if (order.Count == 0) return Reply("400", "nothing to order", null);
                    order["orderNo"] = "KD" + DateTime.Now.ToString("yyMMdd") + (++Counter).ToString("D4");
                    return Reply("200", "开单成功", order);
                }
                case "wxmsgpush":
                {
                    if (q["openid"] == "" || q["code"] == "") return Reply("400", "openid and code are required", null);
                    if (q["messageInfo"] != "") { try { Parse(q["messageInfo"]); } catch (JsonException) { return Reply("400", "messageInfo is not JSON", null); } }
                    return Reply("200", "ok", new JObject { ["msgid"] = "WX" + (++Counter).ToString("D6"), ["openid"] = q["openid"], ["code"] = q["code"] });
                }
                case "gsm":
                    return Sms(q);
            }
            return null;
        }

        static bool PatientMatches(JObject p, Req q)
        {
            foreach (var kv in q.P)
            {
                if (Meta.Contains(kv.Key) || string.IsNullOrEmpty(kv.Value)) continue;
                if (kv.Key.Equals("RegisterTime1", StringComparison.OrdinalIgnoreCase) || kv.Key.Equals("RegisterTime2", StringComparison.OrdinalIgnoreCase))
                {
                    DateTime bound, t;
                    if (!DateTime.TryParse(kv.Value, CultureInfo.InvariantCulture, DateTimeStyles.None, out bound)) continue;
                    if (!DateTime.TryParse(Str(p, "RegisterTime"), CultureInfo.InvariantCulture, DateTimeStyles.None, out t)) return false;
                    if (kv.Key.EndsWith("1") ? t < bound : t >= bound) return false;
                    continue;
                }
                JProperty prop = p.Properties().FirstOrDefault(x => x.Name.Equals(kv.Key, StringComparison.OrdinalIgnoreCase));
                if (prop == null) continue;
                string v = prop.Value.ToString();
                if (prop.Name == "Name" ? !v.Contains(kv.Value) : v != kv.Value) return false;
            }
            return true;
        }

        static object Sms(Req q)
        {
            Func<string, int, JObject> answer = (msg, ok) => ok > 0 ? new JObject
            {
                ["returnstatus"] = "Success", ["message"] = msg,
                ["remainpoint"] = SmsBalance.ToString(), ["taskID"] = (++Counter).ToString(), ["successCounts"] = ok.ToString()
            } : new JObject { ["returnstatus"] = "Faild", ["message"] = msg, ["remainpoint"] = SmsBalance.ToString() };
            if (q["mobile"] == "") return Tuple.Create("text/plain; charset=utf-8", new byte[0]);
            if (q["action"] != "send") return answer("action must be send", 0);
            if (q["content"] == "") return answer("content is empty", 0);
            string[] mobiles = q["mobile"].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            int good = mobiles.Count(m => m.Trim().Length == 11 && m.Trim().All(char.IsDigit));
            if (good == 0) return answer("no valid mobile number", 0);
            SmsBalance -= good;
            return answer("ok", good);
        }

        // ---------------------------------------------------------------- MedicalApply, Solnono / Galberel
        static JObject MedicalApply(Req q)
        {
            var body = q.Json as JObject;
            if (body == null) return Reply("400", "a JSON object body is required", null);
            var data = (JObject)body.DeepClone();
            data["applyNo"] = "MA" + DateTime.Now.ToString("yyMMdd") + (++Counter).ToString("D4");
            return Reply("200", "申请成功", data);
        }

        static JObject Solnono(string api, string name, Req q)
        {
            string ywlb = q["ywlb"] == "" ? name : q["ywlb"];
            List<JObject> store;
            if (!Records.TryGetValue(api + "/" + ywlb, out store)) Records[api + "/" + ywlb] = store = new List<JObject>();
            string keyField = new[] { "id", "sjid", ywlb + "id" }.FirstOrDefault(k => q[k] != "");
            string lower = name.ToLowerInvariant();
            if (lower.EndsWith("delete"))
            {
                if (keyField == null) return Reply("400", "id is required", null);
                int removed = store.RemoveAll(r => Str(r, keyField) == q[keyField]);
                return removed > 0 ? Reply("200", "删除成功", new JObject { ["removed"] = removed }) : Reply("400", "no record " + q[keyField], null);
            }
            if (lower.Contains("save"))
            {
                var rec = new JObject();
                foreach (var kv in q.P) if (kv.Key != "czfs") rec[kv.Key] = kv.Value;
                if (keyField == null) { keyField = "id"; rec["id"] = ywlb + (++Counter).ToString("D6"); }
                store.RemoveAll(r => Str(r, keyField) == Str(rec, keyField));
                store.Add(rec);
                return Reply("200", "保存成功", rec);
            }
            var found = store.Where(r => q.P.All(kv => Meta.Contains(kv.Key) || kv.Value == "" || r[kv.Key] == null || Str(r, kv.Key) == kv.Value));
            return Reply("200", "ok", new JArray(found));
        }

        // ---------------------------------------------------------------- files
        static object ServeFile(string name)
        {
            if (FilesDir != null)
            {
                string full = Path.GetFullPath(Path.Combine(FilesDir, name));
                if (full.StartsWith(FilesDir + Path.DirectorySeparatorChar) && File.Exists(full))
                    return Tuple.Create(full.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase) ? "application/pdf" : "application/octet-stream", File.ReadAllBytes(full));
            }
            if (name.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase)) return Tuple.Create("application/pdf", Pdf(name));
            return Tuple.Create("image/png", Png(name));
        }

        static byte[] Pdf(string name)
        {
            string text = new string(name.Select(c => c < 32 || c > 126 || c == '(' || c == ')' || c == '\\' ? '?' : c).ToArray());
            string content = "BT /F1 14 Tf 20 50 Td (Report " + text + ") Tj ET";
            var objs = new[]
            {
                "<</Type/Catalog/Pages 2 0 R>>",
                "<</Type/Pages/Kids[3 0 R]/Count 1>>",
                "<</Type/Page/Parent 2 0 R/MediaBox[0 0 400 100]/Contents 4 0 R/Resources<</Font<</F1 5 0 R>>>>>>",
                "<</Length " + content.Length + ">>\nstream\n" + content + "\nendstream",
                "<</Type/Font/Subtype/Type1/BaseFont/Helvetica>>"
            };
            var sb = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (int i = 0; i < objs.Length; i++) { offsets.Add(sb.Length); sb.Append(i + 1).Append(" 0 obj\n").Append(objs[i]).Append("\nendobj\n"); }
            int xref = sb.Length;
            sb.Append("xref\n0 ").Append(objs.Length + 1).Append("\n0000000000 65535 f \n");
            foreach (int o in offsets) sb.Append(o.ToString("D10")).Append(" 00000 n \n");
            sb.Append("trailer\n<</Size ").Append(objs.Length + 1).Append("/Root 1 0 R>>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            return Encoding.ASCII.GetBytes(sb.ToString());
        }

        // a 16x16 PNG in one colour taken from the name, so different names give different images
        static byte[] Png(string name)
        {
            uint h = 2166136261;
            foreach (char c in name) h = (h ^ c) * 16777619;
            const int size = 16;
            var raw = new MemoryStream();
            for (int y = 0; y < size; y++)
            {
                raw.WriteByte(0);
                for (int x = 0; x < size; x++) { raw.WriteByte((byte)h); raw.WriteByte((byte)(h >> 8)); raw.WriteByte((byte)(h >> 16)); }
            }
            byte[] pixels = raw.ToArray();
            var z = new MemoryStream();
            z.WriteByte(0x78); z.WriteByte(0x01);
            using (var d = new DeflateStream(z, CompressionMode.Compress, true)) d.Write(pixels, 0, pixels.Length);
            uint a = 1, b = 0;
            foreach (byte p in pixels) { a = (a + p) % 65521; b = (b + a) % 65521; }
            WriteBE(z, (b << 16) | a);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var ihdr = new MemoryStream();
            WriteBE(ihdr, size); WriteBE(ihdr, size);
            ihdr.Write(new byte[] { 8, 2, 0, 0, 0 }, 0, 5);
            Chunk(png, "IHDR", ihdr.ToArray());
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            WriteBE(s, (uint)data.Length);
            byte[] td = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            s.Write(td, 0, td.Length);
            uint crc = 0xFFFFFFFF;
            foreach (byte x in td)
            {
                crc ^= x;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            WriteBE(s, crc ^ 0xFFFFFFFF);
        }

        static void WriteBE(Stream s, uint v) { s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v); }

        // ---------------------------------------------------------------- helpers
        static JObject Reply(string code, string message, JToken data)
        {
            return new JObject { ["statusCode"] = code, ["message"] = message, ["data"] = data ?? new JArray() };
        }

        static JArray Table(string name)
        {
            var arr = Data[name] as JArray;
            if (arr == null) Data[name] = arr = new JArray();
            return arr;
        }

        static List<JObject> List(string name) { return Table(name).OfType<JObject>().ToList(); }

        // JSON text to a token, dates kept as the strings they were sent as
        static JToken Parse(string text)
        {
            using (var r = new JsonTextReader(new StringReader(text)) { DateParseHandling = DateParseHandling.None })
            {
                JToken t = JToken.ReadFrom(r);
                if (r.Read()) throw new JsonReaderException("extra text after JSON");
                return t;
            }
        }

        static string Str(JObject o, string key)
        {
            JToken t = o[key];
            return t == null || t.Type == JTokenType.Null ? "" : t.ToString();
        }

        static string First(Req q, params string[] keys)
        {
            return keys.Select(k => q[k]).FirstOrDefault(v => v != "") ?? "";
        }

        static Dictionary<string, string> ParseForm(string s)
        {
            var d = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string part in s.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = part.IndexOf('=');
                string k = Decode(eq < 0 ? part : part.Substring(0, eq)), v = eq < 0 ? "" : Decode(part.Substring(eq + 1));
                d[k] = v;
            }
            return d;
        }

        static string Decode(string s) { return Uri.UnescapeDataString(s.Replace('+', ' ')); }

        static void Log(Req q, int status, string response)
        {
            var line = new JObject
            {
                ["time"] = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss.fff"),
                ["method"] = q.Method, ["path"] = q.Path,
                ["query"] = JObject.FromObject(q.Query ?? new Dictionary<string, string>()),
                ["contentType"] = q.ContentType, ["body"] = q.Body,
                ["form"] = q.Form == null ? null : JObject.FromObject(q.Form),
                ["json"] = q.Json, ["status"] = status, ["response"] = response
            };
            lock (LogFile) File.AppendAllText(LogFile, line.ToString(Formatting.None) + "\n", Utf8);
        }
    }
}
