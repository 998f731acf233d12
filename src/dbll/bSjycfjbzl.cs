using System;
using JDBGeneral;
using db;

namespace dbll
{
    public class bSjycfjbzl : DalBase<bSjycfjbzl, sj_ycf_jbzl>
    {
        public bSjycfjbzl() : base(DbHelper._FN, "sj_ycf_jbzl", "ycfid") { }

        public static void jbzlGsdWrite(sj_ycf_jbzl jbzl, loginCzy Czy)
        {
            throw new NotImplementedException();
        }
    }
}
