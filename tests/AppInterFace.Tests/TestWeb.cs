using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Web;
using Newtonsoft.Json.Linq;
using db;

// the tests share the stand-in's request log and the seed unit: one at a time
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace AppInterFace.Tests
{
    /// <summary>
    /// Runs a request through InterFaceHandler in this process, as the web host does, and reads what the
    /// stand-in server (started by scripts/test.sh) was sent.
    /// </summary>
    public static class TestWeb
    {
        public static readonly string Root = Path.Combine(Path.GetTempPath(), "fybj-web");
        public const string StandInLog = "/tmp/standin-test.log";
        public const string StandIn = "http://127.0.0.1:8098";

        public static string NewId()
        {
            return Guid.NewGuid().ToString("N").Substring(0, 12);
        }

        /// <summary>
        /// The jobs hand their work to a Task; waits until it shows
        /// </summary>
        public static void WaitFor(Func<bool> done)
        {
            for (int i = 0; i < 150 && !done(); i++)
            {
                Thread.Sleep(200);
            }
            Xunit.Assert.True(done());
        }

        static TestWeb()
        {
            // once System.Web has started (any use, Form's encoding too), Mono reads all configuration as a web app's: the app's
            // paths must be set before, and its web.config is read from the root when the domain is marked hosted (else from
            // <entry assembly>.config, which the test runner's domain lacks); give it the tests' own
            AppDomain.CurrentDomain.SetData(".appVPath", "/");
            AppDomain.CurrentDomain.SetData(".appPath", Root + "/");
            AppDomain.CurrentDomain.SetData(".:!MonoAspNetHostedApp!:.", "yes");
            Directory.CreateDirectory(Root);
            File.Copy(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile, Path.Combine(Root, "web.config"), true);
        }

        public static loginCzy Czy()
        {
            return new loginCzy { yhid = "Y01", dwid = "D01", dwmc = "测试妇幼保健院", czyid = "R01", ryid = "R01", xm = "张医生" };
        }

        /// <summary>
        /// interface.ashx?m=method&amp;query with a form (a=1&amp;b=2) or JSON body; returns what the handler wrote
        /// </summary>
        public static string Call(string method, string query, string body, string contentType = "application/x-www-form-urlencoded")
        {
            Request worker = new Request("m=" + method + (string.IsNullOrEmpty(query) ? "" : "&" + query), body, contentType);
            HttpContext context = new HttpContext(worker);
            new InterFaceHandler().ProcessRequest(context);
            context.Response.Flush();
            return Encoding.UTF8.GetString(worker.Output.ToArray());
        }

        /// <summary>
        /// Form-encodes name/value pairs
        /// </summary>
        public static string Form(params string[] pairs)
        {
            List<string> parts = new List<string>();
            for (int i = 0; i < pairs.Length; i += 2)
            {
                parts.Add(pairs[i] + "=" + HttpUtility.UrlEncode(pairs[i + 1]));
            }
            return string.Join("&", parts);
        }

        /// <summary>
        /// The requests the stand-in server received on a path since the test began (lines after "from")
        /// </summary>
        public static List<JObject> Received(string path, int from = 0)
        {
            return File.ReadAllLines(StandInLog).Skip(from).Select(JObject.Parse).Where(o => (string)o["path"] == path).ToList();
        }

        public static int LogLines()
        {
            return File.Exists(StandInLog) ? File.ReadAllLines(StandInLog).Length : 0;
        }

        private class Request : HttpWorkerRequest
        {
            private readonly string query;
            private readonly byte[] body;
            private readonly string contentType;
            public readonly MemoryStream Output = new MemoryStream();

            public Request(string query, string body, string contentType)
            {
                this.query = query;
                this.body = Encoding.UTF8.GetBytes(body ?? "");
                this.contentType = contentType;
            }

            public override string GetUriPath() { return "/interface.ashx"; }
            public override string GetFilePath() { return "/interface.ashx"; }
            public override string GetQueryString() { return query; }
            public override string GetRawUrl() { return "/interface.ashx?" + query; }
            public override string GetHttpVerbName() { return "POST"; }
            public override string GetHttpVersion() { return "HTTP/1.0"; }
            public override string GetAppPath() { return "/"; }
            public override string GetAppPathTranslated() { return Root + "/"; }
            public override string MapPath(string virtualPath) { return Root + virtualPath; }
            public override string GetRemoteAddress() { return "127.0.0.1"; }
            public override int GetRemotePort() { return 0; }
            public override string GetLocalAddress() { return "127.0.0.1"; }
            public override int GetLocalPort() { return 80; }
            public override byte[] GetPreloadedEntityBody() { return body; }
            public override bool IsEntireEntityBodyIsPreloaded() { return true; }
            public override string GetKnownRequestHeader(int index)
            {
                if (index == HeaderContentType) return contentType;
                if (index == HeaderContentLength) return body.Length.ToString();
                return null;
            }
            public override void SendStatus(int statusCode, string statusDescription) { }
            public override void SendKnownResponseHeader(int index, string value) { }
            public override void SendUnknownResponseHeader(string name, string value) { }
            public override void SendResponseFromMemory(byte[] data, int length) { Output.Write(data, 0, length); }
            public override void SendResponseFromFile(string filename, long offset, long length) { }
            public override void SendResponseFromFile(IntPtr handle, long offset, long length) { }
            public override void FlushResponse(bool finalFlush) { }
            public override void EndOfRequest() { }
        }
    }
}
