/*
 * Binds DalBase to table sj_fybj_yytz in the _FN database, keyed on yyid.
 */
using JDBGeneral;
using db;

namespace dbll
{
    public class bSjfybjyytz : DalBase<bSjfybjyytz, sj_fybj_yytz>
    {
        public bSjfybjyytz() : base(DbHelper._FN, "sj_fybj_yytz", "yyid") { }
    }
}
