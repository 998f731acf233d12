using eroStandComm;

namespace db
{
    public class dm_xtgl_dwdm
    {
        public string yhid { get; set; }
        public string dwid { get; set; }
        public string dqid { get; set; }
        public bool gwgljg { get; set; }
        public string mc { get; set; }
        public string xzdqid { get; set; }
        /// <summary>
        /// xzjb starts at DefaultValue.DefaultValueForInt. Compare with that constant, not a
        /// literal, to detect an unset value.
        /// </summary>
        public int xzjb { get; set; } = DefaultValue.DefaultValueForInt;
    }
}
