/*
 * Holds four string properties, all null on a new instance, with no logic.
 */
namespace db
{
    public class sj_lasc_gja_fkjc
    {
        public string yhid { get; set; }
        public string djid { get; set; }
        public string fmw_dc { get; set; }
        public string fmw_qjd { get; set; }
    }
}
