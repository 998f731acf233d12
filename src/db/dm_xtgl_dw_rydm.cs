namespace db
{
    /// <summary>
    /// Plain row holder; every field is a string and may be null.
    /// </summary>
    public class dm_xtgl_dw_rydm
    {
        public string yhid { get; set; }
        public string ryid { get; set; }
        public string xm { get; set; }
        public string dwid { get; set; }
    }
}
