namespace db
{
    /// <summary>
    /// 检验结果明细 (JSON)
    /// </summary>
    public class ObjLisMx
    {
        /// <summary>
        /// Every value, Result and Standard included, is kept as a string, and nothing here parses
        /// them.
        /// </summary>
        public string Evaluate { get; set; }
        public string IndicatorCode { get; set; }
        public string IndicatorName { get; set; }
        public string No { get; set; }
        public string Result { get; set; }
        public string Standard { get; set; }
    }
}
