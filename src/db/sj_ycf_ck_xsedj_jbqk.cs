/*
 * Row model of string keys, six bool flags and the shared dwid, zt and last_modified columns.
 */
using System;
using eroStandComm;

namespace db
{
    public class sj_ycf_ck_xsedj_jbqk
    {
        public string yhid { get; set; }
        public string etid { get; set; }
        /// <summary>
        /// Bool has no sentinel in DalModel, so false is written as a value, and a NULL column
        /// reads back as false.
        /// </summary>
        public bool hbv_yx_qz { get; set; }
        public bool hbv_yx_xt { get; set; }
        public bool hiv_yx_qz { get; set; }
        public bool hiv_yx_xt { get; set; }
        public bool tp_yx_qz { get; set; }
        public bool tp_yx_xt { get; set; }
        public string dwid { get; set; }
        public int zt { get; set; } = DefaultValue.DefaultValueForInt;
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
    }
}
