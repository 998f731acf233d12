namespace db
{
    /// <summary>
    /// 影像文件 (JSON)
    /// </summary>
    public class ObjPacsImage
    {
        public string File { get; set; }
        public string FileType { get; set; }
    }
}
