/*
 * Holds one flat record of strings plus bgrq, zt and last_modified, which start from DefaultValue
 * constants; there is no behavior.
 */
using System;
using eroStandComm;

namespace db
{
    public class sj_lasc_gja_gjxb
    {
        public string yhid { get; set; }
        public string djid { get; set; }
        public string bgr { get; set; }
        public string bgrid { get; set; }
        /// <summary>
        /// An unassigned bgrq reads back as DefaultValue.DefaultValueForNullDate, not null.
        /// </summary>
        public DateTime bgrq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string bsfj { get; set; }
        /// <summary>
        /// jcdh, jcdwid and jcdwmc are stored side by side; nothing keeps jcdwmc in step with
        /// jcdwid.
        /// </summary>
        public string jcdh { get; set; }
        public string jcdwid { get; set; }
        public string jcdwmc { get; set; }
        public string qcfs { get; set; }
        public string tbs { get; set; }
        public string ydj { get; set; }
        public string dwid { get; set; }
        public int zt { get; set; } = DefaultValue.DefaultValueForInt;
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
    }
}
