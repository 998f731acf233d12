/*
 * Binds DalBase to table sj_solnono_bsxwn in the _FN database, keyed on sjid.
 */
using JDBGeneral;
using db;

namespace dbll
{
    public class bSjhjyybsxwn : DalBase<bSjhjyybsxwn, sj_solnono_bsxwn>
    {
        public bSjhjyybsxwn() : base(DbHelper._FN, "sj_solnono_bsxwn", "sjid") { }
    }
}
