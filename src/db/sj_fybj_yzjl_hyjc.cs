/*
 * Holds one flat record of strings plus zt and last_modified, which take their first values from
 * DefaultValue; the class has no logic.
 */
using System;
using eroStandComm;

namespace db
{
    public class sj_fybj_yzjl_hyjc
    {
        public string yhid { get; set; }
        /// <summary>
        /// hyid is also a property of sj_fybj_yzjl_hyjc_mx; no link between the two is checked.
        /// </summary>
        public string hyid { get; set; }
        public string hyjg { get; set; }
        public string jglx { get; set; }
        public string jzid { get; set; }
        /// <summary>
        /// shsj and zxsj are strings rather than DateTime, so they start null and compare as text.
        /// </summary>
        public string shsj { get; set; }
        public string shys { get; set; }
        public string shysid { get; set; }
        public string yqmc { get; set; }
        public string yzid { get; set; }
        public string zxsj { get; set; }
        public string zxys { get; set; }
        public string zxysid { get; set; }
        public string dwid { get; set; }
        public int zt { get; set; } = DefaultValue.DefaultValueForInt;
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
    }
}
