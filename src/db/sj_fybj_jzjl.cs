/*
 * Holds one flat record of settable properties with no behavior; the strings start null, while
 * jzrq and zt take their first values from DefaultValue constants when an instance is built.
 */
using System;
using eroStandComm;

namespace db
{
    public class sj_fybj_jzjl
    {
        public string yhid { get; set; }
        public string jzid { get; set; }
        public string daid { get; set; }
        public string ghid { get; set; }
        public string jzksid { get; set; }
        public string jzksmc { get; set; }
        /// <summary>
        /// DateTime is a value type and cannot be null, so a jzrq never assigned reads back as
        /// DefaultValue.DefaultValueForNullDate; tests for an unset date must compare against that
        /// constant.
        /// </summary>
        public DateTime jzrq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string jzyy { get; set; }
        public string jzyyid { get; set; }
        public string patientid { get; set; }
        public string zdjl { get; set; }
        public string zssm { get; set; }
        public string dwid { get; set; }
        public int zt { get; set; } = DefaultValue.DefaultValueForInt;
    }
}
