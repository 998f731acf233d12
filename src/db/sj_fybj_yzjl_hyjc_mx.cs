/*
 * Holds one flat record of strings plus zt and last_modified from DefaultValue constants, with no
 * logic.
 */
using System;
using eroStandComm;

namespace db
{
    public class sj_fybj_yzjl_hyjc_mx
    {
        public string yhid { get; set; }
        public string sjid { get; set; }
        public string ckbz { get; set; }
        public string hyid { get; set; }
        public string jg { get; set; }
        public string jzid { get; set; }
        public string pj { get; set; }
        /// <summary>
        /// xh is a string here, unlike the int xh of sj_fybj_yzjl, so sorting by it compares
        /// characters and "10" comes before "2".
        /// </summary>
        public string xh { get; set; }
        public string xmmc { get; set; }
        public string ywsx { get; set; }
        public string yzid { get; set; }
        public string dwid { get; set; }
        public int zt { get; set; } = DefaultValue.DefaultValueForInt;
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
    }
}
