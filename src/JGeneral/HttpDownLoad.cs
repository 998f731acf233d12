using System;
using System.IO;
using System.Net;
using System.Web;
using eroStandComm;

namespace JGeneral
{
    public class HttpDownLoad
    {
        /// <summary>
        /// Downloads the image at url into Photo/&lt;folder&gt;/&lt;name&gt;.png under the web root; returns that relative URL, or "" when it fails
        /// </summary>
        public static string DownloadPicture(HttpRequest request, string url, string folder, string name, int timeout)
        {
            try
            {
                HttpWebRequest web = (HttpWebRequest)WebRequest.Create(url);
                web.Method = "GET";
                web.Timeout = timeout;
                web.ReadWriteTimeout = timeout;
                using (HttpWebResponse response = (HttpWebResponse)web.GetResponse())
                using (Stream stream = response.GetResponseStream())
                using (MemoryStream image = new MemoryStream())
                {
                    stream.CopyTo(image);
                    return SavePhoto(request.MapPath("/"), folder, name, image.ToArray());
                }
            }
            catch (Exception ex)
            {
                LogWrite.LogStreamWrite("HttpDownLoad", "DownloadPicture " + url, ex.Message);
                return string.Empty;
            }
        }

        /// <summary>
        /// Writes the image bytes to Photo/&lt;folder&gt;/&lt;name&gt;.png under root and returns the relative URL; "" when there are no bytes
        /// </summary>
        internal static string SavePhoto(string root, string folder, string name, byte[] bytes)
        {
            if (bytes == null || bytes.Length == 0)
            {
                return string.Empty;
            }
            string dir = Path.Combine(root, "Photo", folder);
            Directory.CreateDirectory(dir);
            File.WriteAllBytes(Path.Combine(dir, name + ".png"), bytes);
            return "Photo/" + folder + "/" + name + ".png";
        }
    }
}
