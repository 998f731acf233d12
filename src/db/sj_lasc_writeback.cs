/*
 * Holds seven strings and two bools with no logic; the strings start null and the bools start
 * false.
 */
namespace db
{
    public class sj_lasc_writeback
    {
        public string yhid { get; set; }
        public string sjid { get; set; }
        public string AdiconBarcode { get; set; }
        public bool GetImages { get; set; }
        public bool GetStatus { get; set; }
        /// <summary>
        /// GetTime is a string here, unlike the DateTime GetTime of sj_his_writeback, so it starts
        /// null.
        /// </summary>
        public string GetTime { get; set; }
        public string Id { get; set; }
        public string ImgagesUrl { get; set; }
        public string ReportType { get; set; }
    }
}
