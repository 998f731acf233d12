namespace db
{
    /// <summary>
    /// 处方药品明细 (JSON)
    /// </summary>
    public class ObjPreMx
    {
        /// <summary>
        /// Dosage and the other values stay text, with no numeric parsing or unit check in this
        /// class.
        /// </summary>
        public string Dosage { get; set; }
        public string ID { get; set; }
        public string MedicineName { get; set; }
        public string MedicineType { get; set; }
        public string No { get; set; }
        public string Specifications { get; set; }
        public string Unit { get; set; }
    }
}
