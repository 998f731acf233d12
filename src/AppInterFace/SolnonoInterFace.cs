/*
 * Receives a hospital write-back request, merges the operator ids from the request with the
 * key/value pairs in its JSON "data" field, and forwards them as a form-encoded POST to a backend
 * chosen by the "ywlb" (business type) and "czfs" (operation) values. Both public handlers follow
 * the same path: build the parameter dictionary, pick an endpoint under SolnonoUrl, call HttpPost,
 * then return the backend's JSON text unchanged. HttpPost relies on CreatePostHttpResponse to
 * build and send the request and on GetResponseString to read the body. Any exception in a handler
 * is logged and turned into a JSON object with "message" and "statusCode", so callers always get a
 * JSON string back.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using JGeneral;

namespace AppInterFace
{
    public class SolnonoInterFace
    {
        /// <summary>
        /// Read once, when the type is first used. Every endpoint path is appended to it. If the
        /// setting is missing, the concatenation yields a bare relative path such as
        /// "/api/Solnono/jbzlRead", which WebRequest.Create rejects with an exception that the
        /// handler's catch then reports.
        /// </summary>
        private static readonly string SolnonoUrl = System.Configuration.ConfigurationManager.AppSettings["SolnonoUrl"];

        #region  新版慢病接口

        #region 慢病医院新接口回写  BZ_IO_SolnonoWrite
        /// <summary>
        /// 慢病医院新接口回写 BZ_IO_SolnonoWrite
        /// </summary>
        public static string BZ_IO_SolnonoWrite(HttpRequest res)
        {
            JObject objReqMsg = new JObject();
            string result = string.Empty;
            JObject jObjstate = new JObject();
           
            // Starts as the 400 code and stays that way: it is only sent on the failure paths. A
            // successful call returns the backend's own JSON, with no status added here.
            string statusCode = StatusCode._400;
            try
            {
                Dictionary<string, string> obj = new Dictionary<string, string>();

                // A missing "data" field makes Trim throw a NullReferenceException. The catch
                // below reports it as a 400 message.
                string reschar = res["data"];
                reschar = reschar.Trim();
                // These two ids are added before the JSON pairs, so they take priority. If "data"
                // also contains "czyid" or "czyksid", Add throws on the duplicate key, the inner
                // catch swallows it, and the request's value is kept. For example, with request
                // czyid=5 and data {"czyid":"9"}, the backend receives czyid=5.
                obj.Add("czyid", res["czyid"]);
                obj.Add("czyksid", res["czyksid"]);
              
                // If "data" is the JSON literal null, MyObj is null and the foreach throws. That
                // failure lands in the outer catch.
                Dictionary<string, string> MyObj = JsonConvert.DeserializeObject<Dictionary<string, string>>(reschar);
                foreach (KeyValuePair<string, string> str in MyObj)
                {
                    try
                    {
                        // Duplicate keys are written to the console and skipped rather than
                        // aborting the request. The first value seen for a key wins.
                        obj.Add(str.Key, str.Value);
                    }
                    catch (Exception)
                    {
                        Console.Write(str);
                    }
                }
                // Both keys are required. When "czfs" or "ywlb" is absent, the indexer throws
                // KeyNotFoundException, which becomes the error response.
                string czfs = obj["czfs"];
                string ywlb = obj["ywlb"];
                // An unrecognised ywlb, or an unrecognised czfs inside a known case, leaves result
                // empty. That produces the "数据回写失败" failure object further down.
                switch (ywlb)
                {

                    #region 慢病技能信息
                    case "jbzl":
                        // "add" and "edit" post to the same SaveCallBack endpoint, so the backend
                        // must tell inserts from updates using the forwarded fields.
                        if (czfs == "add")
                        {

                            result = SolnonoInterFace.HttpPost(SolnonoUrl + "/api/Solnono/jbzlSaveCallBack", obj);
                        }
                        else if (czfs == "edit")
                        {
                            result = SolnonoInterFace.HttpPost(SolnonoUrl + "/api/Solnono/jbzlSaveCallBack", obj);
                        }
                        else if (czfs == "delete")
                        {
                            result = SolnonoInterFace.HttpPost(SolnonoUrl + "/api/Solnono/JbzlDelete", obj);
                        }
                        else if (czfs == "borwse")
                        {
                            // The browse operation is matched on the literal "borwse", so callers
                            // must send that exact spelling.
                            result = SolnonoInterFace.HttpPost(SolnonoUrl + "/api/Solnono/SolnonoJdycfSearch", obj);
                        }
                        else if (czfs == "read")
                        {
                            result = SolnonoInterFace.HttpPost(SolnonoUrl + "/api/Solnono/jbzlRead", obj);
                        }
                        break;
                    #endregion

                    #region 慢病-产后42日复查  
                    case "bsxwn":
                        if (czfs == "add")
                        {
                            result = SolnonoInterFace.HttpPost(SolnonoUrl + "/api/Solnono/bsxwnSaveCallBack", obj);
                        }
                        else if (czfs == "edit")
                        {
                            result = SolnonoInterFace.HttpPost(SolnonoUrl + "/api/Solnono/bsxwnSaveCallBack", obj);
                           
                        }
                        else if (czfs == "delete")
                        {
                            result = SolnonoInterFace.HttpPost(SolnonoUrl + "/api/Solnono/bsxwnDelete", obj);
                           
                        }
                        else if (czfs == "borwse")
                        {

                            result = SolnonoInterFace.HttpPost(SolnonoUrl + "/api/Solnono/SolnonoJdarrSearch", obj);
                            
                        }
                        else if (czfs == "read")
                        {
                            result = SolnonoInterFace.HttpPost(SolnonoUrl + "/api/Solnono/bsxwnRead", obj);
                        }
                        break;
                    #endregion

                    #region 慢病-产后访视
                    case "bsxwv":
                        if (czfs == "add")
                        {

                            result = SolnonoInterFace.HttpPost(SolnonoUrl + "/api/Solnono/bsxwvSaveCallBack", obj);
                        }
                        else if (czfs == "edit")
                        {
                            result = SolnonoInterFace.HttpPost(SolnonoUrl + "/api/Solnono/bsxwvSaveCallBack", obj);
                           
                        }
                        else if (czfs == "delete")
                        {
                            result = SolnonoInterFace.HttpPost(SolnonoUrl + "/api/Solnono/bsxwvDelete", obj);
                            
                        }
                        else if (czfs == "borwse")
                        {
                            result = SolnonoInterFace.HttpPost(SolnonoUrl + "/api/Solnono/SolnonoJdycfSearch", obj);
                            
                        }
                        else if (czfs == "read")
                        {
                            result = SolnonoInterFace.HttpPost(SolnonoUrl + "/api/Solnono/bsxwvRead", obj);
                        }
                        break;
                    #endregion

                    #region 慢病-评估报告
                    case "pgbg":
                        if (czfs == "add")
                        {
                            result = SolnonoInterFace.HttpPost(SolnonoUrl + "/api/Solnono/pgbgSaveCallBack", obj);
                        }
                        else if (czfs == "edit")
                        {
                            result = SolnonoInterFace.HttpPost(SolnonoUrl + "/api/Solnono/pgbgSaveCallBack", obj);
                        }
                        else if (czfs == "delete")
                        {
                            result = SolnonoInterFace.HttpPost(SolnonoUrl + "/api/Solnono/pgbgDelete", obj);
                            
                        }
                        else if (czfs == "borwse")
                        {
                            result = SolnonoInterFace.HttpPost(SolnonoUrl + "/api/Solnono/pgbgjg", obj);
                            
                        }
                        else if (czfs == "read")
                        {
                        }
                        break;
                    #endregion

                    #region 慢病-专业随访
                    case "zysf":
                        if (czfs == "add")
                        {
                            
                            result = SolnonoInterFace.HttpPost(SolnonoUrl + "/api/Solnono/zysfSaveCallBack", obj);
                        }
                        else if (czfs == "edit")
                        {
                            result = SolnonoInterFace.HttpPost(SolnonoUrl + "/api/Solnono/zysfSaveCallBack", obj);
                        }
                        else if (czfs == "delete")
                        {
                            result = SolnonoInterFace.HttpPost(SolnonoUrl + "/api/Solnono/zysfDelete", obj);
                            
                        }
                        else if (czfs == "borwse")
                        {

                           result = SolnonoInterFace.HttpPost(SolnonoUrl + "/api/Solnono/sfdjGrxxSearch", obj);
                            
                        }
                        else if (czfs == "read")
                        {
                            result = SolnonoInterFace.HttpPost(SolnonoUrl + "/api/Solnono/zysfsjRead", obj);
                        }
                        break;
                        #endregion
                }
                // When the body is non-empty but not a JSON object, JObject.Parse throws before
                // jObjstate is replaced. The catch then adds message and statusCode to the
                // still-empty object.
                if (!string.IsNullOrEmpty(result))
                {
                    jObjstate = JObject.Parse(result);
                }
                else
                {
                    statusCode = StatusCode._400;
                    string message = "数据回写失败";
                    jObjstate.Add("message", message);
                    jObjstate.Add("statusCode", statusCode);
                }

            }
            catch (Exception ex)
            {
                // The exception is logged first. The error object then carries ex.Message together
                // with the 400 code.
                dbll.bRzexcption.WriteExcption("BZ_IO_SolnonoWrite", ex, null);
                string ErrMsg = ex.Message;
                jObjstate.Add("message", ErrMsg);
                jObjstate.Add("statusCode", statusCode);
            }
            return Newtonsoft.Json.JsonConvert.SerializeObject(jObjstate);
        }
        #endregion

        #region  医院回写 BZ_IO_BranebexWrite
        /// <summary>
        /// 医院回写  BZ_IO_BranebexWrite
        /// </summary>
        public static string BZ_IO_BranebexWrite(HttpRequest res)
        {
            JObject objReqMsg = new JObject();
            string result = string.Empty;
            JObject jObjstate = new JObject();

            string statusCode = StatusCode._400;
            try
            {
                Dictionary<string, string> obj = new Dictionary<string, string>();

                string reschar = res["data"];
                reschar = reschar.Trim();
                obj.Add("czyid", res["czyid"]);
                obj.Add("czyksid", res["czyksid"]);

                Dictionary<string, string> MyObj = JsonConvert.DeserializeObject<Dictionary<string, string>>(reschar);
                foreach (KeyValuePair<string, string> str in MyObj)
                {
                    try
                    {
                        obj.Add(str.Key, str.Value);
                    }
                    catch (Exception)
                    {
                        Console.Write(str);
                    }
                }
                string czfs = obj["czfs"];
                string ywlb = obj["ywlb"];
                // Only "add", "edit", "delete" and "borwse" are routed here. Any other czfs leaves
                // result empty.
                switch (ywlb)
                {

                    #region 投诉信息
                    case "ttxx":
                        if (czfs == "add")
                        {

                            result = SolnonoInterFace.HttpPost(SolnonoUrl + "/api/Galberel/ttSave", obj);
                        }
                        else if (czfs == "edit")
                        {
                            result = SolnonoInterFace.HttpPost(SolnonoUrl + "/api/Galberel/ttSave", obj);
                        }
                        else if (czfs == "delete")
                        {
                            result = SolnonoInterFace.HttpPost(SolnonoUrl + "/api/Galberel/ttDelete", obj);
                        }
                        else if (czfs == "borwse")
                        {
                            result = SolnonoInterFace.HttpPost(SolnonoUrl + "/api/Galberel/mzhsTtSearch", obj);
                        }
                        break;
                    #endregion

                    #region 投诉成员

                    case "ttcy":
                        if (czfs == "add")
                        {
                            result = SolnonoInterFace.HttpPost(SolnonoUrl + "/api/Galberel/jbzlSave", obj);
                        }
                        else if (czfs == "edit")
                        {
                            result = SolnonoInterFace.HttpPost(SolnonoUrl + "/api/Galberel/ttSave", obj);
                           
                        }
                        else if (czfs == "delete")
                        {
                            result = SolnonoInterFace.HttpPost(SolnonoUrl + "/api/Galberel/ttDelete", obj);
                            
                        }
                        else if (czfs == "borwse")
                        {
                            result = SolnonoInterFace.HttpPost(SolnonoUrl + "/api/Galberel/ttMemberList", obj);
                        }
                        break;
                        #endregion
                }
                // Same result handling as the first handler: the backend's JSON object is passed
                // through as is, and an empty reply becomes the failure object.
                if (!string.IsNullOrEmpty(result))
                {
                    jObjstate = JObject.Parse(result);
                    
                }
                else
                {
                    statusCode = StatusCode._400;
                    string message = "数据回写失败";
                    jObjstate.Add("message", message);
                    jObjstate.Add("statusCode", statusCode);
                    
                }

            }
            catch (Exception ex)
            {
                dbll.bRzexcption.WriteExcption("BZ_IO_SolnonoWrite", ex, null);
                string ErrMsg = ex.Message;
                jObjstate.Add("message", ErrMsg);
                jObjstate.Add("statusCode", statusCode);
            }
            return Newtonsoft.Json.JsonConvert.SerializeObject(jObjstate);
        }
        #endregion
        #endregion

        /// <summary>
        /// 发送POST请求
        /// </summary>
        /// <param name="url">url</param>
        /// <param name="parameters">参数</param>
        /// <returns></returns>
        public static string HttpPost(string url, IDictionary<string, string> parameters)
        {
            string html = string.Empty;
            try
            {
                // The call uses a 60000 ms (60 second) timeout, no user agent and no cookies.
                // HttpWebRequest throws a WebException for non-success HTTP statuses and timeouts,
                // and that exception reaches the calling handler's catch.
                HttpWebResponse httpWebResponse = CreatePostHttpResponse(url, parameters, 60000, string.Empty, null);
                if (httpWebResponse != null)
                {
                    // The body is read fully before the response is closed. Reversing the order
                    // would leave nothing to read.
                    html = GetResponseString(httpWebResponse);
                    // Closing releases the underlying connection. Without it, repeated calls could
                    // exhaust the pooled connections to the same host.
                    httpWebResponse.Close();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            // Returns an empty string only if no response object came back. The handlers treat
            // that the same as a failed write-back.
            return html;
        }

        /// <summary>
        /// Builds a POST with a form-urlencoded body from the parameters and sends it, returning
        /// the raw response for the caller to read and close.
        /// </summary>
        private static HttpWebResponse CreatePostHttpResponse(string url, IDictionary<string, string> parameters, int timeout, string userAgent, CookieCollection cookies)
        {
            HttpWebRequest request = null;

            //如果是发送HTTPS请求
            if (url.StartsWith("https", StringComparison.OrdinalIgnoreCase))
            {
                request = WebRequest.Create(url) as HttpWebRequest;
            }
            else
            {
                request = WebRequest.Create(url) as HttpWebRequest;
            }
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";

            request.Timeout = timeout;
            if (cookies != null)
            {
                // A container is created only when cookies are supplied. HttpPost always passes
                // null, so no cookies are sent from this file.
                request.CookieContainer = new CookieContainer();
                request.CookieContainer.Add(cookies);
            }
            //如果需要POST数据
            if (!(parameters == null || parameters.Count == 0))
            {
                StringBuilder buffer = new StringBuilder();
                int i = 0;
                foreach (string key in parameters.Keys)
                {
                    // Pairs whose value is null or empty are left out entirely, so the backend
                    // sees them as absent rather than blank.
                    if (!string.IsNullOrEmpty(parameters[key]))
                    {
                        // i counts pairs actually written, not keys visited, so a skipped first
                        // key never produces a leading "&". For example, {a:"1", b:"", c:"x y"}
                        // becomes "a=1&c=x+y".
                        if (i > 0)
                        {
                            // Keys and values are both URL-encoded as UTF-8, so "&", "=" and
                            // non-ASCII text in field values cannot break the form structure.
                            buffer.AppendFormat("&{0}={1}", HttpUtility.UrlEncode(key, Encoding.UTF8), HttpUtility.UrlEncode(parameters[key], Encoding.UTF8));
                        }
                        else
                        {
                            buffer.AppendFormat("{0}={1}", HttpUtility.UrlEncode(key, Encoding.UTF8), HttpUtility.UrlEncode(parameters[key], Encoding.UTF8));
                        }
                        i++;
                    }
                }
                // The body is sent as UTF-8 bytes, matching the encoding used by UrlEncode above.
                byte[] data = Encoding.UTF8.GetBytes(buffer.ToString());
                // Writing to the request stream is what sends the body. Disposing the stream
                // finishes the upload before GetResponse is called.
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }
            }
            string[] values = request.Headers.GetValues("Content-Type");
            return request.GetResponse() as HttpWebResponse;
        }

        /// <summary>
        /// 获取请求的数据
        /// </summary>
        /// <param name="webresponse"></param>
        /// <returns></returns>
        private static string GetResponseString(HttpWebResponse webresponse)
        {
            // Disposing the response stream here ends the read, and HttpPost still closes the
            // response afterwards.
            using (Stream s = webresponse.GetResponseStream())
            {
                // The body is always decoded as UTF-8, whatever charset the response headers
                // declare.
                StreamReader reader = new StreamReader(s, Encoding.UTF8);
                return reader.ReadToEnd();
            }
        }
    }

}
