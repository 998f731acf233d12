/*
 * Row model whose public properties bRzsjycfjbzl writes one for one into rz_sj_ycf_jbzl, so every
 * property needs a same-named column there. The numeric and date properties start at DefaultValue
 * sentinels that DalModel maps to NULL, while bools and strings have no sentinel and keep false
 * and null as their unset values.
 */
using System;
using eroStandComm;

namespace db
{
    public class sj_ycf_jbzl
    {
        public string yhid { get; set; }
        public string ycfid { get; set; }
        public string bz { get; set; }
        /// <summary>
        /// If its column holds an int, DalModel.Query converts it with Convert.ChangeType, which
        /// throws OverflowException for values above 255.
        /// </summary>
        public byte cc { get; set; } = DefaultValue.DefaultValueForByte;
        /// <summary>
        /// False is stored as false, not NULL, since bool has no sentinel; a NULL column reads back
        /// as false.
        /// </summary>
        public bool ckdj { get; set; }
        public DateTime ckdj_fmrq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public DateTime csrq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string gj { get; set; }
        public string grid { get; set; }
        public string gsdwid { get; set; }
        public string gsdwmc { get; set; }
        public bool gwycf { get; set; }
        public string hkdz_arrdqid { get; set; }
        public string hkdz_dqfhmc { get; set; }
        public string hkdz_dqid { get; set; }
        public string hkdz_mx { get; set; }
        public string hyzk { get; set; }
        public bool ja { get; set; }
        public bool jd { get; set; }
        public DateTime jdrq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string jdys { get; set; }
        public string jdysid { get; set; }
        public string jdyy { get; set; }
        public string jdyyid { get; set; }
        public string jdyz { get; set; }
        public int jdyz2 { get; set; } = DefaultValue.DefaultValueForInt;
        public string jtzz_arrdqid { get; set; }
        public string jtzz_dqfhmc { get; set; }
        public string jtzz_dqid { get; set; }
        public string jtzz_mx { get; set; }
        public string kh { get; set; }
        public string kxxid { get; set; }
        public string lxdh { get; set; }
        /// <summary>
        /// A DateTime left at DefaultValueForNullDate is written as NULL, and NULL reads back as
        /// that sentinel.
        /// </summary>
        public DateTime mcyj { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string mz { get; set; }
        public byte nl { get; set; } = DefaultValue.DefaultValueForByte;
        public string rsfs { get; set; }
        public bool sbsc { get; set; }
        public string sfz_hm { get; set; }
        public string sfz_lx { get; set; }
        public string whcd { get; set; }
        public string xm { get; set; }
        public int yc { get; set; } = DefaultValue.DefaultValueForInt;
        public string ycfbh { get; set; }
        public bool ycfsw { get; set; }
        public DateTime ycq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public bool zz { get; set; }
        public bool zzrc { get; set; }
        public string dwid { get; set; }
        public int zt { get; set; } = DefaultValue.DefaultValueForInt;
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
    }
}
