/*
 * Holds five settable values; finish starts false and finish_time starts from
 * DefaultValue.DefaultValueForNullDate.
 */
using System;
using eroStandComm;

namespace db
{
    public class sj_fybj_sqdmx
    {
        public string yhid { get; set; }
        public string sqdh { get; set; }
        public string yzid { get; set; }
        /// <summary>
        /// Setting finish does not touch finish_time, so the class keeps no rule between them.
        /// </summary>
        public bool finish { get; set; }
        public DateTime finish_time { get; set; } = DefaultValue.DefaultValueForNullDate;
    }
}
