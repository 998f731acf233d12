/*
 * Holds one flat record of mostly string properties with no logic. gbzam, jg and zt start from
 * DefaultValue constants, and everything else starts null. Unlike most classes in this namespace,
 * it has no dwid or last_modified.
 */
using eroStandComm;

namespace db
{
    public class sj_solnono_bsxwn
    {
        public string yhid { get; set; }
        public string sjid { get; set; }
        public string abo { get; set; }
        public string daid { get; set; }
        /// <summary>
        /// gbzam is a decimal while zam and zam_yc are strings, so only gbzam supports arithmetic
        /// without parsing.
        /// </summary>
        public decimal gbzam { get; set; } = DefaultValue.DefaultValueForDecimal;
        public string hbcab { get; set; }
        public string hbeab { get; set; }
        public string hbeag { get; set; }
        public string hbsab { get; set; }
        public string hbsag { get; set; }
        public string hivsc { get; set; }
        /// <summary>
        /// hivscjg is a separate string from hivsc, just as mdscjg is from mdlxt; nothing derives
        /// one from the other.
        /// </summary>
        public string hivscjg { get; set; }
        public string hivzx { get; set; }
        /// <summary>
        /// jg is a decimal that starts from DefaultValue.DefaultValueForDecimal, so an unassigned
        /// jg reads back as that constant, never null.
        /// </summary>
        public decimal jg { get; set; } = DefaultValue.DefaultValueForDecimal;
        public string lqjjc { get; set; }
        public string mdlxt { get; set; }
        public string mdscjg { get; set; }
        public string mdzx { get; set; }
        public string rh { get; set; }
        public string ygbmkt_jg { get; set; }
        public string ygbmky_jg { get; set; }
        public string ygbmky_zx { get; set; }
        public string ygeky_jg { get; set; }
        public string yghxktjg { get; set; }
        public string ygykt_jg { get; set; }
        public string zam { get; set; }
        public string zam_yc { get; set; }
        public int zt { get; set; } = DefaultValue.DefaultValueForInt;
    }
}
