/*
 * Binds DalBase to table sj_fybj_yzjl_cfd in the _FN database, keyed on cfid.
 */
using JDBGeneral;
using db;

namespace dbll
{
    public class bSjfybjyzjlcfd : DalBase<bSjfybjyzjlcfd, sj_fybj_yzjl_cfd>
    {
        public bSjfybjyzjlcfd() : base(DbHelper._FN, "sj_fybj_yzjl_cfd", "cfid") { }
    }
}
