/*
 * Row model that bRzsjycfjbqk copies, column for column, into rz_sj_ycf_jbqk, so property names
 * must match that table's columns.
 */
using System;
using eroStandComm;

namespace db
{
    public class sj_ycf_jbqk
    {
        public string yhid { get; set; }
        public string ycfid { get; set; }
        public string ar_xm { get; set; }
        /// <summary>
        /// Unset, this DateTime is written as NULL by DalModel.
        /// </summary>
        public DateTime bbh { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string lxr { get; set; }
        public string lxr_gx { get; set; }
        public string dwid { get; set; }
        public int zt { get; set; } = DefaultValue.DefaultValueForInt;
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
    }
}
