using JDBGeneral;
using db;

namespace dbll
{
    public class bSjycfgwycfgwys : DalBase<bSjycfgwycfgwys, sj_ycf_gwycf_gwys>
    {
        /// <summary>
        /// Passes gwycfysid, the id gwycfGwysAddCallBack generates for each factor row.
        /// </summary>
        public bSjycfgwycfgwys() : base(DbHelper._FN, "sj_ycf_gwycf_gwys", "gwycfysid") { }
    }
}
