/*
 * Binds DalBase to table sj_fybj_yzjl_hyjc_mx in the _FN database, keyed on sjid.
 */
using JDBGeneral;
using db;

namespace dbll
{
    public class bSjfybjyzjlhyjcmx : DalBase<bSjfybjyzjlhyjcmx, sj_fybj_yzjl_hyjc_mx>
    {
        public bSjfybjyzjlhyjcmx() : base(DbHelper._FN, "sj_fybj_yzjl_hyjc_mx", "sjid") { }
    }
}
