using System;
using JDBGeneral;
using db;

namespace dbll
{
    public class bSjycfgwycf : DalBase<bSjycfgwycf, sj_ycf_gwycf>
    {
        public bSjycfgwycf() : base(DbHelper._FN, "sj_ycf_gwycf", "gwycfid") { }

        public static void gwycfGwysAddCallBack(loginCzy Czy, string ycfid, string gwycfid, string ysdm)
        {
            throw new NotImplementedException();
        }
    }
}
