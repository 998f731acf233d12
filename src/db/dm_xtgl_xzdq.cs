namespace db
{
    public class dm_xtgl_xzdq
    {
        public string yhid { get; set; }
        public string dqid { get; set; }
        /// <summary>
        /// arrdqid and dqfhmc are kept as given, and nothing here keeps them consistent with dqid.
        /// </summary>
        public string arrdqid { get; set; }
        public string dqfhmc { get; set; }
    }
}
