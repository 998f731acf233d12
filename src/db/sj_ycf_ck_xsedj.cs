/*
 * Holds one very wide flat record with no logic. Bytes, decimals, dates, tc and zt start from
 * DefaultValue constants, the four bools start false and the strings start null. Many strings have
 * a _ycqk partner, and several values appear in two forms. The class computes nothing and keeps no
 * pair in step.
 */
using System;
using eroStandComm;

namespace db
{
    public class sj_ycf_ck_xsedj
    {
        public string yhid { get; set; }
        public string etid { get; set; }
        /// <summary>
        /// aspf_1, aspf_5, aspf_10 and aspf_zf are bytes set separately; aspf_zf is not computed
        /// from the others, and each holds only 0 to 255.
        /// </summary>
        public byte aspf_1 { get; set; } = DefaultValue.DefaultValueForByte;
        public byte aspf_10 { get; set; } = DefaultValue.DefaultValueForByte;
        public byte aspf_5 { get; set; } = DefaultValue.DefaultValueForByte;
        public byte aspf_zf { get; set; } = DefaultValue.DefaultValueForByte;
        /// <summary>
        /// bi and bi_ycqk show the base-and-_ycqk pattern used by many fields here; nothing ties a
        /// partner to its base field.
        /// </summary>
        public string bi { get; set; }
        public string bi_ycqk { get; set; }
        public string ckid { get; set; }
        public string csjj { get; set; }
        public bool csqx { get; set; }
        public DateTime cssj { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string csyz { get; set; }
        /// <summary>
        /// csyz2 is a byte alongside the string csyz, with no syncing between them.
        /// </summary>
        public byte csyz2 { get; set; } = DefaultValue.DefaultValueForByte;
        public string cun { get; set; }
        public string cun_ycqk { get; set; }
        public string dyyf { get; set; }
        public string er { get; set; }
        public string er_ycqk { get; set; }
        /// <summary>
        /// fsqj and csqx are independent bools that both start false.
        /// </summary>
        public bool fsqj { get; set; }
        public string gm { get; set; }
        public string gm_ycqk { get; set; }
        public string hx { get; set; }
        public string jin { get; set; }
        public string jin_ycqk { get; set; }
        public string jkzk { get; set; }
        public string jlr { get; set; }
        public string jlrid { get; set; }
        public DateTime jlsj { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string kjm { get; set; }
        /// <summary>
        /// kjm_jzjl and kjm_jzsj store a decimal and a date next to the string kjm; ygmyqdb uses
        /// the same three-field pattern.
        /// </summary>
        public decimal kjm_jzjl { get; set; } = DefaultValue.DefaultValueForDecimal;
        public DateTime kjm_jzsj { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string kq { get; set; }
        public string kq_ycqk { get; set; }
        public string ks { get; set; }
        /// <summary>
        /// qd_cd is a decimal, while qd_fz, qd_jj and qd_tc are strings with no format check.
        /// </summary>
        public decimal qd_cd { get; set; } = DefaultValue.DefaultValueForDecimal;
        public string qd_fz { get; set; }
        public string qd_jj { get; set; }
        public string qd_tc { get; set; }
        public string qdqk { get; set; }
        public string qdrj { get; set; }
        /// <summary>
        /// qdrj_zs is a decimal separate from the string qdrj; neither is derived from the other.
        /// </summary>
        public decimal qdrj_zs { get; set; } = DefaultValue.DefaultValueForDecimal;
        public decimal sc { get; set; } = DefaultValue.DefaultValueForDecimal;
        public string sggz { get; set; }
        public string she { get; set; }
        public string she_ycqk { get; set; }
        public string sz { get; set; }
        public string sz_ycqk { get; set; }
        public string szq { get; set; }
        public string szq_ycqk { get; set; }
        /// <summary>
        /// tc is an int, so it holds whole numbers only, unlike the decimal fields beside it.
        /// </summary>
        public int tc { get; set; } = DefaultValue.DefaultValueForInt;
        public string tf { get; set; }
        /// <summary>
        /// tw and tz are decimals, so a value such as 0.1 is stored exactly, unlike with double.
        /// </summary>
        public decimal tw { get; set; } = DefaultValue.DefaultValueForDecimal;
        public decimal tz { get; set; } = DefaultValue.DefaultValueForDecimal;
        public string xb { get; set; }
        public string xm { get; set; }
        /// <summary>
        /// xsesw and xsezx are independent bools, so all four combinations can be stored.
        /// </summary>
        public bool xsesw { get; set; }
        public bool xsezx { get; set; }
        public string yan { get; set; }
        public string yan_ycqk { get; set; }
        public string ygmyqdb { get; set; }
        public decimal ygmyqdb_jzjl { get; set; } = DefaultValue.DefaultValueForDecimal;
        public DateTime ygmyqdb_jzsj { get; set; } = DefaultValue.DefaultValueForNullDate;
        /// <summary>
        /// yhr and yhrid are set separately, as are jlr and jlrid; nothing keeps a name in step
        /// with its id.
        /// </summary>
        public string yhr { get; set; }
        public string yhrid { get; set; }
        public string zz { get; set; }
        public string dwid { get; set; }
        public int zt { get; set; } = DefaultValue.DefaultValueForInt;
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
    }
}
