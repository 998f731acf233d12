/*
 * Holds six strings plus zt and last_modified from DefaultValue constants; it has no dwid and no
 * logic.
 */
using System;
using eroStandComm;

namespace db
{
    public class sj_fybj_yzjl_yxjc_yx
    {
        public string yhid { get; set; }
        public string sjid { get; set; }
        /// <summary>
        /// img is a plain string with no length limit or format check in this class.
        /// </summary>
        public string img { get; set; }
        public string jzid { get; set; }
        public string yxid { get; set; }
        public string yxlx { get; set; }
        public string yzid { get; set; }
        public int zt { get; set; } = DefaultValue.DefaultValueForInt;
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
    }
}
