/*
 * Binds DalBase to sj_photo_img in the _FN database, keyed on the dyb plus dybid table-and-row
 * pair.
 */
using JDBGeneral;
using db;

namespace dbll
{
    public class bSjphotoimg : DalBase<bSjphotoimg, sj_photo_img>
    {
        public bSjphotoimg() : base(DbHelper._FN, "sj_photo_img", "dyb", "dybid") { }
    }
}
