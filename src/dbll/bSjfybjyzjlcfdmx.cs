/*
 * Binds DalBase to table sj_fybj_yzjl_cfd_mx in the _FN database, keyed on sjid.
 */
using JDBGeneral;
using db;

namespace dbll
{
    public class bSjfybjyzjlcfdmx : DalBase<bSjfybjyzjlcfdmx, sj_fybj_yzjl_cfd_mx>
    {
        public bSjfybjyzjlcfdmx() : base(DbHelper._FN, "sj_fybj_yzjl_cfd_mx", "sjid") { }
    }
}
