/*
 * Holds a small flat record: three strings, int ty and zt, and last_modified, with the numbers and
 * date starting from DefaultValue constants.
 */
using System;
using eroStandComm;

namespace db
{
    public class sj_gaxx_props
    {
        public string yhid { get; set; }
        public string grid { get; set; }
        public string galxdh { get; set; }
        /// <summary>
        /// ty is an int here, while sj_gaxx_props_tags declares ty as a bool.
        /// </summary>
        public int ty { get; set; } = DefaultValue.DefaultValueForInt;
        public int zt { get; set; } = DefaultValue.DefaultValueForInt;
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
    }
}
