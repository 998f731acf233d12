/*
 * Holds five strings plus zt and last_modified, which start from DefaultValue constants; there is
 * no behavior.
 */
using System;
using eroStandComm;

namespace db
{
    public class sj_photo_img
    {
        public string yhid { get; set; }
        public string dyb { get; set; }
        public string dybid { get; set; }
        public string httpurl { get; set; }
        /// <summary>
        /// httpurl and imgbase are both optional strings; the class neither requires one nor checks
        /// that only one is set.
        /// </summary>
        public string imgbase { get; set; }
        public int zt { get; set; } = DefaultValue.DefaultValueForInt;
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
    }
}
