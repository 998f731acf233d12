using eroStandComm;

namespace db
{
    /// <summary>
    /// All connection fields are unvalidated strings here.
    /// </summary>
    public class dm_xtgl_iosetting
    {
        public string yhid { get; set; }
        public string io_v_databasename { get; set; }
        public string io_v_tbname { get; set; }
        public string ioaddress { get; set; }
        public string ioname { get; set; }
        public string ioprop { get; set; }
        public string iostoken { get; set; }
        public string iotype { get; set; }
        public string iouser { get; set; }
        public string qtsm { get; set; }
        public string dwid { get; set; }
        /// <summary>
        /// zt starts at DefaultValue.DefaultValueForInt, so compare with that constant to tell an
        /// unset status.
        /// </summary>
        public int zt { get; set; } = DefaultValue.DefaultValueForInt;
    }
}
