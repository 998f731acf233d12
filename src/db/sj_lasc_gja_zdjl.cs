/*
 * Holds one flat record of strings plus zdrq, zt and last_modified from DefaultValue constants,
 * with no logic.
 */
using System;
using eroStandComm;

namespace db
{
    public class sj_lasc_gja_zdjl
    {
        public string yhid { get; set; }
        public string djid { get; set; }
        /// <summary>
        /// zdjgid and zdjgmc are set separately; changing one does not update the other.
        /// </summary>
        public string zdjgid { get; set; }
        public string zdjgmc { get; set; }
        public string zdjl { get; set; }
        public string zdr { get; set; }
        public string zdrid { get; set; }
        public DateTime zdrq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string dwid { get; set; }
        public int zt { get; set; } = DefaultValue.DefaultValueForInt;
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
    }
}
