/*
 * Binds DalBase to table sj_fybj_sqdmx in the _FN database, keyed on sqdh plus yzid.
 */
using JDBGeneral;
using db;

namespace dbll
{
    public class bSjfybjsqdmx : DalBase<bSjfybjsqdmx, sj_fybj_sqdmx>
    {
        public bSjfybjsqdmx() : base(DbHelper._FN, "sj_fybj_sqdmx", "sqdh", "yzid") { }
    }
}
