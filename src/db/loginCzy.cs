namespace db
{
    /// <summary>
    /// 登录操作员
    /// </summary>
    public class loginCzy
    {
        /// <summary>
        /// No field is defaulted, so any may be null until filled.
        /// </summary>
        public string yhid { get; set; }
        public string dwid { get; set; }
        public string dwmc { get; set; }
        public string czyid { get; set; }
        public string ryid { get; set; }
        public string xm { get; set; }
        public string ksmc { get; set; }
    }
}
