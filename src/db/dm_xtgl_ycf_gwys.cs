using System;
using eroStandComm;

namespace db
{
    public class dm_xtgl_ycf_gwys
    {
        public string yhid { get; set; }
        public string dm { get; set; }
        public string jb { get; set; }
        public string mc { get; set; }
        public string pf { get; set; }
        public string ys { get; set; }
        /// <summary>
        /// last_modified starts at DefaultValue.DefaultValueForNullDate; compare with that constant
        /// to detect an unset time.
        /// </summary>
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
    }
}
