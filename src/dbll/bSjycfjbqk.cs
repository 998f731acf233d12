using JDBGeneral;
using db;

namespace dbll
{
    public class bSjycfjbqk : DalBase<bSjycfjbqk, sj_ycf_jbqk>
    {
        /// <summary>
        /// Passes ycfid as the third argument, as bSjycfjbzl does.
        /// </summary>
        public bSjycfjbqk() : base(DbHelper._FN, "sj_ycf_jbqk", "ycfid") { }
    }
}
