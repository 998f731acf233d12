using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Web;

namespace JGeneral
{
    public class HttpHelper
    {
        private const int Timeout = 60000;

        /// <summary>
        /// Posts the parameters as a UTF-8 form (application/x-www-form-urlencoded) and returns the response body
        /// </summary>
        public static string HttpPost(string url, IDictionary<string, string> parameters)
        {
            StringBuilder form = new StringBuilder();
            if (parameters != null)
            {
                foreach (KeyValuePair<string, string> item in parameters)
                {
                    if (form.Length > 0)
                    {
                        form.Append('&');
                    }
                    form.Append(HttpUtility.UrlEncode(item.Key, Encoding.UTF8)).Append('=').Append(HttpUtility.UrlEncode(item.Value ?? string.Empty, Encoding.UTF8));
                }
            }
            return Send(url, "POST", "application/x-www-form-urlencoded", Encoding.UTF8, form.ToString());
        }

        /// <summary>
        /// Sends the JSON text with the given method ("POST") and encoding name ("UTF-8") and returns the response body
        /// </summary>
        public static string HttpPostJson(string url, string method, string encoding, string json)
        {
            Encoding enc = string.IsNullOrEmpty(encoding) ? Encoding.UTF8 : Encoding.GetEncoding(encoding);
            return Send(url, string.IsNullOrEmpty(method) ? "POST" : method, "application/json", enc, json ?? string.Empty);
        }

        /// <summary>
        /// Sends the body and reads the answer in the same encoding; a failed request throws
        /// </summary>
        private static string Send(string url, string method, string contentType, Encoding encoding, string body)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = method;
            request.ContentType = contentType + "; charset=" + encoding.WebName;
            request.Timeout = Timeout;
            byte[] data = encoding.GetBytes(body);
            request.ContentLength = data.Length;
            using (Stream stream = request.GetRequestStream())
            {
                stream.Write(data, 0, data.Length);
            }
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), encoding))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
