/*
 * Holds one flat record of string properties plus zt and last_modified, which start from
 * DefaultValue constants; there is no logic.
 */
using System;
using eroStandComm;

namespace db
{
    public class sj_fybj_yzjl_cfd
    {
        public string yhid { get; set; }
        /// <summary>
        /// cfid is also a property of sj_fybj_yzjl_cfd_mx, which carries yzid and jzid as well; no
        /// link is enforced here.
        /// </summary>
        public string cfid { get; set; }
        public string bzsm { get; set; }
        public string cfdh { get; set; }
        public string cfksid { get; set; }
        public string cfksmc { get; set; }
        /// <summary>
        /// cfsj is a string, not a DateTime, so it starts null and any date comparison needs the
        /// caller to parse it first.
        /// </summary>
        public string cfsj { get; set; }
        public string cfys { get; set; }
        public string cfysid { get; set; }
        public string fyys { get; set; }
        public string fyysid { get; set; }
        public string jzid { get; set; }
        public string shys { get; set; }
        public string shysid { get; set; }
        public string yzid { get; set; }
        public string zd { get; set; }
        public string zs { get; set; }
        public string dwid { get; set; }
        public int zt { get; set; } = DefaultValue.DefaultValueForInt;
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
    }
}
