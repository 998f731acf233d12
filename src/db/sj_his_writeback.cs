/*
 * Holds one flat record with no logic; GetState starts false, GetTime, WriteTime, last_modified
 * and zt start from DefaultValue constants, and the strings start null.
 */
using System;
using eroStandComm;

namespace db
{
    public class sj_his_writeback
    {
        public string yhid { get; set; }
        public string sjid { get; set; }
        public string DataType { get; set; }
        /// <summary>
        /// GetState is not tied to GetTime, so setting one leaves the other unchanged.
        /// </summary>
        public bool GetState { get; set; }
        public DateTime GetTime { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string KeyValue { get; set; }
        public string Number { get; set; }
        public string PatientID { get; set; }
        public string RegisterId { get; set; }
        /// <summary>
        /// WriteTime and GetTime are both DateTime here, unlike the string GetTime of
        /// sj_lasc_writeback.
        /// </summary>
        public DateTime WriteTime { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string dwid { get; set; }
        public int zt { get; set; } = DefaultValue.DefaultValueForInt;
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
    }
}
