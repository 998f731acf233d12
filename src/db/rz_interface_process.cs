using System;
using eroStandComm;

namespace db
{
    public class rz_interface_process
    {
        public string yhid { get; set; }
        public string msg { get; set; }
        public string process { get; set; }
        public string protype { get; set; }
        /// <summary>
        /// rq and last_modified start at DefaultValue.DefaultValueForNullDate, not the current
        /// time, so callers must set rq themselves.
        /// </summary>
        public DateTime rq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string sjid { get; set; }
        public string dwid { get; set; }
        public int zt { get; set; } = DefaultValue.DefaultValueForInt;
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
    }
}
