/*
 * Row model with one public property per column; when passed to DalModel it is filled and read by
 * property name, ignoring case, so each name has to match a column.
 */
using System;
using eroStandComm;

namespace db
{
    public class sj_ycf_ck_xsedj_aspf
    {
        public string yhid { get; set; }
        public string pfid { get; set; }
        public string etid { get; set; }
        /// <summary>
        /// Byte, int and DateTime properties start at their DefaultValue sentinel; DalModel.Values
        /// sends a value equal to it as NULL, and a NULL column reads back as it.
        /// </summary>
        public byte fy { get; set; } = DefaultValue.DefaultValueForByte;
        public byte hx { get; set; } = DefaultValue.DefaultValueForByte;
        public byte pf { get; set; } = DefaultValue.DefaultValueForByte;
        public string pfr { get; set; }
        public string pfrid { get; set; }
        public byte pfsj { get; set; } = DefaultValue.DefaultValueForByte;
        public byte xl { get; set; } = DefaultValue.DefaultValueForByte;
        public byte zf { get; set; } = DefaultValue.DefaultValueForByte;
        public byte zl { get; set; } = DefaultValue.DefaultValueForByte;
        public string dwid { get; set; }
        public int zt { get; set; } = DefaultValue.DefaultValueForInt;
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
    }
}
