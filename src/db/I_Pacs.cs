using System.Collections.Generic;

namespace db
{
    /// <summary>
    /// PACS 影像结果 (JSON)
    /// </summary>
    public class I_Pacs
    {
        /// <summary>
        /// Property names are the JSON member names. Times such as InspectionTime and ReviewerTime
        /// stay strings and are not parsed.
        /// </summary>
        public string AppDepartmentsName { get; set; }
        public string AppNo { get; set; }
        public string ExaminationSite { get; set; }
        public string ImagingConclusion { get; set; }
        public string ImagingFindings { get; set; }
        /// <summary>
        /// Starts empty so that a payload without Imgs gives an empty list, not null.
        /// </summary>
        public List<ObjPacsImage> Imgs { get; set; } = new List<ObjPacsImage>();
        public string InspectionItems { get; set; }
        public string InspectionTime { get; set; }
        public string Inspector { get; set; }
        public string InstrumentName { get; set; }
        public string KeyValue { get; set; }
        public string Number { get; set; }
        public string PatientID { get; set; }
        public string RegisterId { get; set; }
        public string Reviewer { get; set; }
        public string ReviewerTime { get; set; }
    }
}
