using System;
using System.Threading;

namespace JDBGeneral
{
    public class JImportData
    {
        private static long seq = DateTime.Now.Ticks;

        /// <summary>
        /// A new unique row key for the unit: unit id, time and a counter shared by all threads
        /// </summary>
        public static string GetTableid(string dwid)
        {
            return dwid + DateTime.Now.ToString("yyMMddHHmmss") + (Interlocked.Increment(ref seq) % 1000000).ToString("D6");
        }
    }
}
