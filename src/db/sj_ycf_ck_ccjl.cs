/*
 * Holds one flat record of settable properties with no logic. ccs starts false and the strings
 * start null. cxl, xy1, xy2, mb, the two dates, zt and last_modified take their first values from
 * DefaultValue constants.
 */
using System;
using eroStandComm;

namespace db
{
    public class sj_ycf_ck_ccjl
    {
        public string yhid { get; set; }
        public string ccid { get; set; }
        public string ccmc { get; set; }
        public bool ccs { get; set; }
        public string ckid { get; set; }
        public decimal cxl { get; set; } = DefaultValue.DefaultValueForDecimal;
        public string grid { get; set; }
        public string jlr { get; set; }
        public string jlrid { get; set; }
        public DateTime jlsj { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string ksbz { get; set; }
        /// <summary>
        /// kssj and jlsj are independent DateTime values, and no order between them is enforced.
        /// </summary>
        public DateTime kssj { get; set; } = DefaultValue.DefaultValueForNullDate;
        /// <summary>
        /// mb is an int, so it stores whole numbers only; a fractional reading would need one of
        /// the decimal fields.
        /// </summary>
        public int mb { get; set; } = DefaultValue.DefaultValueForInt;
        /// <summary>
        /// xy1 and xy2 are separate decimals, and the class does not check their relative size.
        /// </summary>
        public decimal xy1 { get; set; } = DefaultValue.DefaultValueForDecimal;
        public decimal xy2 { get; set; } = DefaultValue.DefaultValueForDecimal;
        public string dwid { get; set; }
        public int zt { get; set; } = DefaultValue.DefaultValueForInt;
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
    }
}
