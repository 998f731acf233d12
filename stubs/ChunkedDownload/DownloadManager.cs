// Stand-in for Lv.ChunkedDownload, an outside library that can't be had here.
// Only the type name that ISpider.SetDownloadManager uses is given; it does nothing.
namespace Lv.ChunkedDownload.Core
{
    public class DownloadManager
    {
    }
}
