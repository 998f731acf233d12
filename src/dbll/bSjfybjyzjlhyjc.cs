/*
 * Binds DalBase to table sj_fybj_yzjl_hyjc in the _FN database, keyed on hyid.
 */
using JDBGeneral;
using db;

namespace dbll
{
    public class bSjfybjyzjlhyjc : DalBase<bSjfybjyzjlhyjc, sj_fybj_yzjl_hyjc>
    {
        public bSjfybjyzjlhyjc() : base(DbHelper._FN, "sj_fybj_yzjl_hyjc", "hyid") { }
    }
}
