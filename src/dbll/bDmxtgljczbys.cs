using System;
using db;

namespace dbll
{
    public class bDmxtgljczbys
    {
        public static dm_xtgl_hyjcxm GetLisBzMode(string yhid, string dwid, string jclx, string instrumentName, string indicatorName, string indicatorCode)
        {
            throw new NotImplementedException();
        }
    }
}
