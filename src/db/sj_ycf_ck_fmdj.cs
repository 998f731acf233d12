/*
 * Holds one wide flat record with no logic. The three byte fields, the decimals, the dates and zt
 * start from DefaultValue constants, tpmc starts false and the strings start null. Several values
 * exist both as a string and as a byte or decimal, and nothing keeps the pairs in step.
 */
using System;
using eroStandComm;

namespace db
{
    public class sj_ycf_ck_fmdj
    {
        public string yhid { get; set; }
        public string ckid { get; set; }
        /// <summary>
        /// csd_arrdqid, csd_dqid and csd_dqfhmc are independent strings; the class does not check
        /// that they agree.
        /// </summary>
        public string csd_arrdqid { get; set; }
        public string csd_dqfhmc { get; set; }
        public string csd_dqid { get; set; }
        public string csddfl { get; set; }
        public string fmfs { get; set; }
        public DateTime fmsj { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string fmyz { get; set; }
        /// <summary>
        /// fmyz2 is a byte beside the string fmyz; the two are not synced, and fmyz2 holds only 0
        /// to 255.
        /// </summary>
        public byte fmyz2 { get; set; } = DefaultValue.DefaultValueForByte;
        public string gjls { get; set; }
        public string grid { get; set; }
        public string hylscd { get; set; }
        public string hyqk { get; set; }
        public string hyqkfh { get; set; }
        public string hysz { get; set; }
        public string hyxz { get; set; }
        public string jsys { get; set; }
        public string jsysid { get; set; }
        public string jsyy { get; set; }
        public string jsyyid { get; set; }
        public string sszz { get; set; }
        public string tfw { get; set; }
        public bool tpmc { get; set; }
        /// <summary>
        /// tpmc_sl is a byte, 0 to 255, and it is not cleared when tpmc is false.
        /// </summary>
        public byte tpmc_sl { get; set; } = DefaultValue.DefaultValueForByte;
        public string tpmcfs { get; set; }
        public string tpmcqk { get; set; }
        public DateTime tpmcsj { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string ts { get; set; }
        /// <summary>
        /// ts2 is a byte kept beside the string ts, with no conversion between them.
        /// </summary>
        public byte ts2 { get; set; } = DefaultValue.DefaultValueForByte;
        public string wjqk { get; set; }
        public string wjqk_qj { get; set; }
        public string wjqk_zz { get; set; }
        public string ysqk_h { get; set; }
        /// <summary>
        /// ysqk_h_liang and ysqk_q_liang are decimals beside the strings ysqk_h and ysqk_q; neither
        /// is derived from the other.
        /// </summary>
        public decimal ysqk_h_liang { get; set; } = DefaultValue.DefaultValueForDecimal;
        public string ysqk_q { get; set; }
        public decimal ysqk_q_liang { get; set; } = DefaultValue.DefaultValueForDecimal;
        public string zdys { get; set; }
        public string zdysid { get; set; }
        public string zg { get; set; }
        public string zz { get; set; }
        public string dwid { get; set; }
        public int zt { get; set; } = DefaultValue.DefaultValueForInt;
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
    }
}
