/*
 * Mutable progress record; ProcessResponse reuses one instance for every report, and a handler
 * stops the copy by setting ShouldCancelDownload.
 */
using System.Net;

namespace Ralnevex.Network
{
    public class DownloadProgress
    {
        public int TotalDownloaded { get; set; }
        public int TotalSize { get; set; }
        public bool ShouldCancelDownload { get; set; }
        public WebRequest Request { get; set; }
        public WebResponse Response { get; set; }
        public object State { get; set; }

        public DownloadProgress()
        {
            ShouldCancelDownload = false;
        }
    }
}
