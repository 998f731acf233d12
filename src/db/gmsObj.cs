namespace db
{
    /// <summary>
    /// 短信 (JSON)
    /// </summary>
    public class gmsObj
    {
        /// <summary>
        /// The lower-case names are the JSON member names and must stay as written.
        /// </summary>
        public string content { get; set; }
        public string dyb { get; set; }
        public string key { get; set; }
        public string mobileNumber { get; set; }
    }
}
