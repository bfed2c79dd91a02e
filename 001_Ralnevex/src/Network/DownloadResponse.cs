/*
 * Outcome of one request; Error holds a caught exception instead of it being thrown, and Content
 * is virtual so CacheDownloadResponse can load it from a file.
 */
using System;
using System.Text;
using System.Net;

namespace Ralnevex.Network
{
    public class DownloadResponse
    {
        public WebRequest HttpRequest { get; set; }
        public HttpStatusCode Status { get; set; }
        public WebResponse HttpResponse { get; set; }
        public Exception Error { get; set; }
        public virtual byte[] Content { get; set; }
        public object State { get; set; }
        public bool Canceled { get; set; }

        public string ContentAsString()
        {
            if (Content == null)
                return null;

            return Encoding.UTF8.GetString(Content, 0, Content.Length);
        }
    }
}
