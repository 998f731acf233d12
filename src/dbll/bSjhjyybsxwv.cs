/*
 * Binds DalBase to table sj_solnono_bsxwv in the _FN database, keyed on sjid.
 */
using JDBGeneral;
using db;

namespace dbll
{
    public class bSjhjyybsxwv : DalBase<bSjhjyybsxwv, sj_solnono_bsxwv>
    {
        public bSjhjyybsxwv() : base(DbHelper._FN, "sj_solnono_bsxwv", "sjid") { }
    }
}
