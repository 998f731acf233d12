/*
 * Holds one flat record of strings and two bools with no logic; there are no DefaultValue
 * initializers, so the strings start null and the bools start false.
 */
namespace db
{
    public class sj_lasc_scdj
    {
        public string yhid { get; set; }
        public string djid { get; set; }
        public string djjgmc { get; set; }
        public bool lasc_gja { get; set; }
        /// <summary>
        /// lasc_gja_finish is independent of lasc_gja, so it can be true while lasc_gja stays
        /// false.
        /// </summary>
        public bool lasc_gja_finish { get; set; }
        public string lasc_process { get; set; }
        public string lasc_scdwid { get; set; }
        public string lasc_scdwmc { get; set; }
        public string dwid { get; set; }
    }
}
