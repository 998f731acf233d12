/*
 * Carries four settable values and no logic; csrq starts from DefaultValue.DefaultValueForNullDate
 * and the three strings start null.
 */
using System;
using eroStandComm;

namespace db
{
    public class sj_fybj_grxx_ar
    {
        public string yhid { get; set; }
        public string grid { get; set; }
        public DateTime csrq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string xm { get; set; }
    }
}
