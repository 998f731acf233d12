namespace db
{
    /// <summary>
    /// Plain holder of string fields; none is checked or defaulted here.
    /// </summary>
    public class dm_xtgl_hyjcxm
    {
        public string yhid { get; set; }
        public string mc { get; set; }
        public string ywsx { get; set; }
    }
}
