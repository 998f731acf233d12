/*
 * Row model linking gwycfid and ycfid, with bool flags and the shared dwid, zt and last_modified
 * columns.
 */
using System;
using eroStandComm;

namespace db
{
    public class sj_ycf_gwycf_gltz
    {
        public string yhid { get; set; }
        public string tzid { get; set; }
        /// <summary>
        /// These bools have no DalModel sentinel: false is stored as false, and a NULL column reads
        /// back as false.
        /// </summary>
        public bool gl_cun { get; set; }
        public bool gl_shi { get; set; }
        public bool gl_xian { get; set; }
        public bool gl_xiang { get; set; }
        public bool gl_zz { get; set; }
        public string gwycfid { get; set; }
        public bool sfdj { get; set; }
        public bool tjbb { get; set; }
        public string ycfid { get; set; }
        public string dwid { get; set; }
        public int zt { get; set; } = DefaultValue.DefaultValueForInt;
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
    }
}
