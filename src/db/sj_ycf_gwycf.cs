/*
 * Row model in which every public property is one column; bRzsjycfgwycf writes the whole set plus
 * operator columns into rz_sj_ycf_gwycf, so adding a property here needs a matching column in that
 * log table.
 */
using System;
using eroStandComm;

namespace db
{
    public class sj_ycf_gwycf
    {
        public string yhid { get; set; }
        public string gwycfid { get; set; }
        public string bh { get; set; }
        public string gldwid { get; set; }
        public string gldwmc { get; set; }
        public byte gljb { get; set; } = DefaultValue.DefaultValueForByte;
        public string gljbmc { get; set; }
        public bool gwja { get; set; }
        public string gwjb { get; set; }
        /// <summary>
        /// DateTime properties start at DefaultValueForNullDate, which DalModel.Values turns into
        /// NULL on write and DalModel.Query restores from NULL on read.
        /// </summary>
        public DateTime gwjdrq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string gwjdys { get; set; }
        public string gwjdysid { get; set; }
        public string gwjdyy { get; set; }
        public string gwjdyyid { get; set; }
        public string gwjdyz { get; set; }
        /// <summary>
        /// Unlike the string gwjdyz this is an int; left at DefaultValueForInt it is written as
        /// NULL.
        /// </summary>
        public int gwjdyz2 { get; set; } = DefaultValue.DefaultValueForInt;
        public int gwqz { get; set; } = DefaultValue.DefaultValueForInt;
        public bool gwza { get; set; }
        public bool gwzg { get; set; }
        public int pfzf { get; set; } = DefaultValue.DefaultValueForInt;
        public int rgjb { get; set; } = DefaultValue.DefaultValueForInt;
        public bool rgszjb { get; set; }
        public string topcolor { get; set; }
        public string ycfid { get; set; }
        public string yzdw { get; set; }
        public string dwid { get; set; }
        public int zt { get; set; } = DefaultValue.DefaultValueForInt;
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
    }
}
