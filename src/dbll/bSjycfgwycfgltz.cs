using JDBGeneral;
using db;

namespace dbll
{
    public class bSjycfgwycfgltz : DalBase<bSjycfgwycfgltz, sj_ycf_gwycf_gltz>
    {
        /// <summary>
        /// Third argument tzid; the case itself is keyed by gwycfid.
        /// </summary>
        public bSjycfgwycfgltz() : base(DbHelper._FN, "sj_ycf_gwycf_gltz", "tzid") { }
    }
}
