/*
 * Table access to sj_fybj_kxx in _FN, keyed by yhid, kxxid and dwid, in that order for GetModel.
 */
using JDBGeneral;
using db;

namespace dbll
{
    public class bSjfybjkxx : DalBase<bSjfybjkxx, sj_fybj_kxx>
    {
        public bSjfybjkxx() : base(DbHelper._FN, "sj_fybj_kxx", "kxxid", "dwid") { }
    }
}
