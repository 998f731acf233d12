/*
 * Holds one flat record of settable properties with no logic; fkrq, zt and last_modified start
 * from DefaultValue constants, zxk starts false and every string starts null.
 */
using System;
using eroStandComm;

namespace db
{
    public class sj_fybj_kxx
    {
        public string yhid { get; set; }
        public string kxxid { get; set; }
        public string dwid { get; set; }
        public string fkdwid { get; set; }
        public string fkdwmc { get; set; }
        public string fkr { get; set; }
        public DateTime fkrq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string grid { get; set; }
        public string kh { get; set; }
        public string klx { get; set; }
        public string patientid { get; set; }
        public string rylb { get; set; }
        public bool zxk { get; set; }
        public int zt { get; set; } = DefaultValue.DefaultValueForInt;
        /// <summary>
        /// Nothing in this class updates last_modified when another property changes; it keeps
        /// whatever value a caller last assigned.
        /// </summary>
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
    }
}
