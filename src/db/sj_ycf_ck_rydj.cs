/*
 * Holds one very wide flat record with no logic. Its many bool flags start false and its strings
 * start null. The DateTime fields and zt take their first values from DefaultValue constants.
 */
using System;
using eroStandComm;

namespace db
{
    public class sj_ycf_ck_rydj
    {
        public string yhid { get; set; }
        public string ckid { get; set; }
        public string brly { get; set; }
        public string cwys { get; set; }
        public string cwysid { get; set; }
        /// <summary>
        /// cy does not gate the cy_ fields; they can be filled while cy is false.
        /// </summary>
        public bool cy { get; set; }
        public string cy_djksid { get; set; }
        public string cy_djksmc { get; set; }
        public string cy_djys { get; set; }
        public string cy_djysid { get; set; }
        public DateTime cy_rq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string cy_yz { get; set; }
        public string cy_zd { get; set; }
        public string daid { get; set; }
        /// <summary>
        /// Each _fxpg flag is set on its own; no property counts or combines them.
        /// </summary>
        public bool dd_fxpg { get; set; }
        public bool dg_fxpg { get; set; }
        public string dyb { get; set; }
        public string dybid { get; set; }
        /// <summary>
        /// fmdj is a bool and fmrq a separate DateTime; setting one does not set the other.
        /// </summary>
        public bool fmdj { get; set; }
        public DateTime fmrq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string grid { get; set; }
        public bool hlpg { get; set; }
        public string jzkh { get; set; }
        /// <summary>
        /// mcyj is a DateTime that starts from DefaultValue.DefaultValueForNullDate, so an
        /// unassigned value never reads as null.
        /// </summary>
        public DateTime mcyj { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string patientid { get; set; }
        public string process { get; set; }
        public string ry_bch { get; set; }
        public string ry_bcid { get; set; }
        public string ry_bfh { get; set; }
        /// <summary>
        /// ry_yc_gw is a standalone bool beside the ry_ strings, and nothing links its value to
        /// theirs.
        /// </summary>
        public bool ry_yc_gw { get; set; }
        public string ry_zd { get; set; }
        public string ry_zyh { get; set; }
        public string ryfs { get; set; }
        public string ryksid { get; set; }
        public string ryksmc { get; set; }
        public DateTime ryrq { get; set; } = DefaultValue.DefaultValueForNullDate;
        /// <summary>
        /// sbsc and the three sbsc_*_yxqz flags are independent, so a sub-flag can be true while
        /// sbsc is false.
        /// </summary>
        public bool sbsc { get; set; }
        public bool sbsc_hiv_yxqz { get; set; }
        public bool sbsc_tp_yxqz { get; set; }
        public bool sbsc_yg_yxqz { get; set; }
        public bool tt_fxpg { get; set; }
        public bool vte_fxpg { get; set; }
        public bool yc_fxpg { get; set; }
        public bool zl_fxpg { get; set; }
        public string zlxg { get; set; }
        public string zrhs { get; set; }
        public string zrhsid { get; set; }
        public string dwid { get; set; }
        public int zt { get; set; } = DefaultValue.DefaultValueForInt;
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
    }
}
