/*
 * Holds one wide flat record with no logic. It has every property of sj_solnono_bsxwn with the
 * same types, plus many more, but it does not inherit from that class, so a change to one is not
 * carried to the other. Decimals and zt start from DefaultValue constants and strings start null;
 * there is no dwid or last_modified.
 */
using eroStandComm;

namespace db
{
    public class sj_solnono_bsxwv
    {
        public string yhid { get; set; }
        public string sjid { get; set; }
        public string abo { get; set; }
        public string axwsy { get; set; }
        public string bcjcjg { get; set; }
        /// <summary>
        /// bxb, cjzxjs, gbzam, hxb, jg, xhdb, xt and xxb are the eight decimal properties; every
        /// other reading except zt is a string, so numeric work on those needs parsing.
        /// </summary>
        public decimal bxb { get; set; } = DefaultValue.DefaultValueForDecimal;
        public decimal cjzxjs { get; set; } = DefaultValue.DefaultValueForDecimal;
        public string daid { get; set; }
        public string dcgr { get; set; }
        public string dhxbbl { get; set; }
        /// <summary>
        /// fzbdigg, gxtigg with gxtigm, and jxbbdigg with jxbbdigm are separate strings; nothing
        /// keeps the paired fields consistent.
        /// </summary>
        public string fzbdigg { get; set; }
        public decimal gbzam { get; set; } = DefaultValue.DefaultValueForDecimal;
        public string gxtigg { get; set; }
        public string gxtigm { get; set; }
        public string hbcab { get; set; }
        public string hbeab { get; set; }
        public string hbeag { get; set; }
        public string hbsab { get; set; }
        public string hbsag { get; set; }
        public string hivsc { get; set; }
        public string hivscjg { get; set; }
        public string hivzx { get; set; }
        /// <summary>
        /// Decimal keeps exact base-10 digits, so a value such as 0.1 is stored exactly, unlike
        /// with double.
        /// </summary>
        public decimal hxb { get; set; } = DefaultValue.DefaultValueForDecimal;
        public decimal jg { get; set; } = DefaultValue.DefaultValueForDecimal;
        public string jxbbdigg { get; set; }
        public string jxbbdigm { get; set; }
        public string lbxbbl { get; set; }
        public string lqjjc { get; set; }
        public string lqjsc { get; set; }
        public string mdlxt { get; set; }
        public string mdscjg { get; set; }
        public string mdzx { get; set; }
        public string nqjgr { get; set; }
        /// <summary>
        /// qjd and the various _bbl strings carry no format rule in this class; any text is
        /// accepted.
        /// </summary>
        public string qjd { get; set; }
        public string rh { get; set; }
        public string sjxlxbbl { get; set; }
        public string ssxlxbbl { get; set; }
        public string syyytsc { get; set; }
        public decimal xhdb { get; set; } = DefaultValue.DefaultValueForDecimal;
        public string xsxb { get; set; }
        public decimal xt { get; set; } = DefaultValue.DefaultValueForDecimal;
        public decimal xxb { get; set; } = DefaultValue.DefaultValueForDecimal;
        public string ygbmkt_jg { get; set; }
        public string ygbmky_jg { get; set; }
        public string ygbmky_zx { get; set; }
        public string ygeky_jg { get; set; }
        public string yghxktjg { get; set; }
        public string ygykt_jg { get; set; }
        public string zam { get; set; }
        public string zam_yc { get; set; }
        public string zxxlxbbl { get; set; }
        /// <summary>
        /// zt is an int from DefaultValue.DefaultValueForInt, as in sj_solnono_bsxwn.
        /// </summary>
        public int zt { get; set; } = DefaultValue.DefaultValueForInt;
    }
}
