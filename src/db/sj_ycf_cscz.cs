/*
 * Row model of three string columns, all null until set.
 */
namespace db
{
    public class sj_ycf_cscz
    {
        public string yhid { get; set; }
        public string ycfid { get; set; }
        public string zdlb { get; set; }
    }
}
