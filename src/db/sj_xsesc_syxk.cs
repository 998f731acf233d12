/*
 * Holds one flat record with no logic; ch and pku are decimals that start from DefaultValue, each
 * beside a string _jg field that the class never fills from them.
 */
using eroStandComm;

namespace db
{
    public class sj_xsesc_syxk
    {
        public string yhid { get; set; }
        public string syid { get; set; }
        public string bh { get; set; }
        public decimal ch { get; set; } = DefaultValue.DefaultValueForDecimal;
        public string ch_jg { get; set; }
        public string fszt { get; set; }
        public string jcjl { get; set; }
        public decimal pku { get; set; } = DefaultValue.DefaultValueForDecimal;
        public string pku_jg { get; set; }
        public string shys { get; set; }
        public int zt { get; set; } = DefaultValue.DefaultValueForInt;
    }
}
