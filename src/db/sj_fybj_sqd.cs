/*
 * Holds one flat record of settable properties with no logic; sqrq and zt start from DefaultValue
 * constants, and every other property is a string that starts null.
 */
using System;
using eroStandComm;

namespace db
{
    public class sj_fybj_sqd
    {
        public string yhid { get; set; }
        /// <summary>
        /// sqdh is also a property of sj_fybj_sqdmx, but this class enforces no link between the
        /// two.
        /// </summary>
        public string sqdh { get; set; }
        public string barcode { get; set; }
        public string daid { get; set; }
        public string dyb { get; set; }
        public string dybid { get; set; }
        public string grid { get; set; }
        public string ksmc { get; set; }
        public string sqddm { get; set; }
        public string sqdlx { get; set; }
        public string sqdmc { get; set; }
        public string sqr { get; set; }
        public DateTime sqrq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string dwid { get; set; }
        public int zt { get; set; } = DefaultValue.DefaultValueForInt;
    }
}
