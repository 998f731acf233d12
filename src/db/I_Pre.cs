using System.Collections.Generic;

namespace db
{
    /// <summary>
    /// 处方 (JSON)
    /// </summary>
    public class I_Pre
    {
        public string ChiefComplaint { get; set; }
        public string Diagnosis { get; set; }
        public string DispensingPerson { get; set; }
        public string KeyValue { get; set; }
        public string Number { get; set; }
        public string PatientID { get; set; }
        public string PreDoctor { get; set; }
        /// <summary>
        /// Starts empty so that a payload without PreMx gives an empty list, not null.
        /// </summary>
        public List<ObjPreMx> PreMx { get; set; } = new List<ObjPreMx>();
        public string PreNo { get; set; }
        /// <summary>
        /// PreTime is kept as text, and no date format is enforced here.
        /// </summary>
        public string PreTime { get; set; }
        public string RegisterId { get; set; }
        public string Reviewer { get; set; }
        public string Supplement { get; set; }
    }
}
