namespace db
{
    /// <summary>
    /// HIS 在线建卡返回的病人信息 (JSON)
    /// </summary>
    public class CreatePatiten
    {
        public string PatientID { get; set; }
        public string Number { get; set; }
    }
}
