/*
 * Holds one flat record of strings plus jcrq, zt and last_modified, which start from DefaultValue
 * constants; it has no logic.
 */
using System;
using eroStandComm;

namespace db
{
    public class sj_lasc_gja_hpv
    {
        public string yhid { get; set; }
        public string djid { get; set; }
        public string bz { get; set; }
        /// <summary>
        /// The hpv_ fields are plain strings with no format or allowed-value check.
        /// </summary>
        public string hpv_fx { get; set; }
        public string hpv_jg { get; set; }
        public string hpv_lx { get; set; }
        /// <summary>
        /// jc_next is a string, not a DateTime, so it starts null and is never compared with jcrq
        /// here.
        /// </summary>
        public string jc_next { get; set; }
        public string jcdh { get; set; }
        public string jcdwid { get; set; }
        public string jcdwmc { get; set; }
        public string jcr { get; set; }
        public string jcrid { get; set; }
        public DateTime jcrq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string dwid { get; set; }
        public int zt { get; set; } = DefaultValue.DefaultValueForInt;
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
    }
}
