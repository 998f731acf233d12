using System;
using JDBGeneral;
using db;

namespace dbll
{
    public class bSjlascscdj : DalBase<bSjlascscdj, sj_lasc_scdj>
    {
        public bSjlascscdj() : base(DbHelper._FN, "sj_lasc_scdj", "djid") { }

        public static sj_lasc_scdj ObjContack(loginCzy Czy, string appNo)
        {
            throw new NotImplementedException();
        }
    }
}
