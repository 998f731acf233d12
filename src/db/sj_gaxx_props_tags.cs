/*
 * Holds one flat record of settable properties with no logic; exptime, leve, zt and last_modified
 * start from DefaultValue constants, ty starts false and the strings start null.
 */
using System;
using eroStandComm;

namespace db
{
    public class sj_gaxx_props_tags
    {
        public string yhid { get; set; }
        public string tagid { get; set; }
        public string dm { get; set; }
        /// <summary>
        /// exptime is only stored; nothing in this class compares it with the current time.
        /// </summary>
        public DateTime exptime { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string gadyb { get; set; }
        public string gaid { get; set; }
        public string grid { get; set; }
        public int leve { get; set; } = DefaultValue.DefaultValueForInt;
        public string mc { get; set; }
        /// <summary>
        /// ty is a bool here, starting false, though sj_gaxx_props declares ty as an int.
        /// </summary>
        public bool ty { get; set; }
        public int zt { get; set; } = DefaultValue.DefaultValueForInt;
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
    }
}
