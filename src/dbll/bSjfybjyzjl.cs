/*
 * Binds DalBase to table sj_fybj_yzjl in the _FN database, keyed on yzid.
 */
using JDBGeneral;
using db;

namespace dbll
{
    public class bSjfybjyzjl : DalBase<bSjfybjyzjl, sj_fybj_yzjl>
    {
        public bSjfybjyzjl() : base(DbHelper._FN, "sj_fybj_yzjl", "yzid") { }
    }
}
