/*
 * Binds DalBase to table sj_fybj_zzjl in the _FN database, keyed on sjid.
 */
using JDBGeneral;
using db;

namespace dbll
{
    public class bSjfybjzzjl : DalBase<bSjfybjzzjl, sj_fybj_zzjl>
    {
        public bSjfybjzzjl() : base(DbHelper._FN, "sj_fybj_zzjl", "sjid") { }
    }
}
