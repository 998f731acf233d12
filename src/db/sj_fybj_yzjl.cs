/*
 * Holds one flat record of settable properties with no logic; dy and free start false, strings
 * start null, and lrsj, sl, xh, zt and last_modified start from DefaultValue constants.
 */
using System;
using eroStandComm;

namespace db
{
    public class sj_fybj_yzjl
    {
        public string yhid { get; set; }
        /// <summary>
        /// yzid is also a property of sj_fybj_yzjl_cfd, _cfd_mx, _hyjc, _hyjc_mx, _yxjc and
        /// _yxjc_yx; no code here checks that a matching value exists.
        /// </summary>
        public string yzid { get; set; }
        public bool dy { get; set; }
        public bool free { get; set; }
        public string jzid { get; set; }
        public string lrr { get; set; }
        public string lrrid { get; set; }
        public DateTime lrsj { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string process { get; set; }
        public string sjid { get; set; }
        public int sl { get; set; } = DefaultValue.DefaultValueForInt;
        /// <summary>
        /// xh is an int here, so it sorts numerically, with 2 before 10.
        /// </summary>
        public int xh { get; set; } = DefaultValue.DefaultValueForInt;
        public string yzdh { get; set; }
        public string yzfl { get; set; }
        public string yzmc { get; set; }
        public string dwid { get; set; }
        public int zt { get; set; } = DefaultValue.DefaultValueForInt;
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
    }
}
