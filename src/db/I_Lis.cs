using System.Collections.Generic;

namespace db
{
    /// <summary>
    /// LIS 检验结果 (JSON)
    /// </summary>
    public class I_Lis
    {
        /// <summary>
        /// Property names are the JSON member names, including the lower-case executionTime, so
        /// renaming one changes the payload.
        /// </summary>
        public string AppDepartmentsName { get; set; }
        public string AppNo { get; set; }
        public string executionTime { get; set; }
        public string Executor { get; set; }
        public string InspectionItems { get; set; }
        public string InstrumentName { get; set; }
        public string KeyValue { get; set; }
        /// <summary>
        /// Starts empty so that a payload without LisMx gives an empty list, not null.
        /// </summary>
        public List<ObjLisMx> LisMx { get; set; } = new List<ObjLisMx>();
        public string Number { get; set; }
        public string PatientID { get; set; }
        public string RegisterId { get; set; }
        public string Reviewer { get; set; }
        public string ReviewerTime { get; set; }
    }
}
