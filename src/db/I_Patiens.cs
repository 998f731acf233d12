namespace db
{
    /// <summary>
    /// HIS 就诊病人 (JSON)
    /// </summary>
    public class I_Patiens
    {
        public string PatientID { get; set; }
        public string RegisterId { get; set; }
    }
}
