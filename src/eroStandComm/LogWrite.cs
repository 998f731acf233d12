using System;
using System.IO;

namespace eroStandComm
{
    public class LogWrite
    {
        private static readonly object locker = new object();

        /// <summary>
        /// Appends a time-stamped entry to the log file "name" under the application's folder; never throws
        /// </summary>
        public static void LogStreamWrite(string name, string title, object text)
        {
            try
            {
                string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");
                lock (locker)
                {
                    Directory.CreateDirectory(folder);
                    File.AppendAllText(Path.Combine(folder, name + ".txt"), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + title + "\r\n" + text + "\r\n");
                }
            }
            catch
            {
            }
        }
    }
}
