using System;

namespace dbll
{
    public class bDmxtglxtszlocal
    {
        public static string getDqz(string yhid, string dwid, string code)
        {
            throw new NotImplementedException();
        }
    }
}
