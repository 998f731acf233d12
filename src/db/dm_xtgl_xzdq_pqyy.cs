using eroStandComm;

namespace db
{
    public class dm_xtgl_xzdq_pqyy
    {
        public string yhid { get; set; }
        public string pqyylb { get; set; }
        public string xzdqid { get; set; }
        public string dwid { get; set; }
        /// <summary>
        /// zt starts at DefaultValue.DefaultValueForInt until set; compare with that constant.
        /// </summary>
        public int zt { get; set; } = DefaultValue.DefaultValueForInt;
    }
}
