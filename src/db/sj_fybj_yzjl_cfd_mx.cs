/*
 * Holds one flat record of strings plus zt and last_modified, which start from DefaultValue
 * constants; there is no behavior.
 */
using System;
using eroStandComm;

namespace db
{
    public class sj_fybj_yzjl_cfd_mx
    {
        public string yhid { get; set; }
        public string sjid { get; set; }
        public string bzsm { get; set; }
        public string cfid { get; set; }
        public string jzid { get; set; }
        public string yfyl { get; set; }
        public string ypgg { get; set; }
        public string ypjx { get; set; }
        public string yplx { get; set; }
        public string ypmc { get; set; }
        /// <summary>
        /// ypsl is a string, so any arithmetic needs parsing first, and text ordering puts "10"
        /// before "9".
        /// </summary>
        public string ypsl { get; set; }
        /// <summary>
        /// ypsldw is stored apart from ypsl; nothing checks that the two are set together.
        /// </summary>
        public string ypsldw { get; set; }
        public string yzid { get; set; }
        public string dwid { get; set; }
        public int zt { get; set; } = DefaultValue.DefaultValueForInt;
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
    }
}
