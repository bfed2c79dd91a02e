/*
 * Performs HTTP requests with WebRequest and copies the response body either into memory
 * (RequestAsync) or into a caller's stream (DownloadFileAsync). Both go through ProcessResponse,
 * which runs the blocking StreamToStream copy inside a task and reports cumulative progress
 * through IProgress, letting the handler cancel. The convenience overloads build GET or POST
 * requests from URLs and turn results into strings, callbacks or exceptions. Only WebException
 * becomes DownloadResponse.Error; other exceptions propagate to whoever awaits. RequestAsync and
 * DownloadFileAsync are virtual, and CachedDownloadManager overrides RequestAsync.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace Ralnevex.Network
{
    public class DownloadManager
    {
        public async Task<WebRequest> CreatePostRequest(string url, string contenttype, string data)
        {
            return await CreatePostRequest(url, contenttype, Encoding.UTF8.GetBytes(data));
        }

        /// <summary>
        /// Writes and closes the body stream before returning, so the returned request only needs a
        /// response call.
        /// </summary>
        public async Task<WebRequest> CreatePostRequest(string url, string contenttype, byte[] data)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);

            request.Method = "POST";
            request.ContentType = contenttype ?? "application/x-www-form-urlencoded";

            var requestStream = await request.GetRequestStreamAsync();
            requestStream.Write(data, 0, data.Length);
            requestStream.Dispose();

            return request;
        }

        public async Task<string> StringAsync(string url)
        {
            return await StringAsync(WebRequest.Create(url));
        }

        /// <summary>
        /// Throws DownloadException when a WebException was caught; other exceptions propagate from
        /// RequestAsync as they are.
        /// </summary>
        public async Task<string> StringAsync(WebRequest request)
        {
            var result = await RequestAsync(request, null);

            if (result.Error != null)
                throw new DownloadException(result);

            // Decoded as UTF-8 whatever charset the server reports.
            return result.ContentAsString();
        }

        public void StartRequest(string url, Action<DownloadResponse> response, Action<DownloadProgress> progresshandler = null, object state = null)
        {
            StartRequest(WebRequest.Create(url), response, progresshandler, state);
        }

        /// <summary>
        /// Does not wait for the request. The handler runs through Progress&lt;T&gt;, so it is
        /// posted to the SynchronizationContext captured here, such as the UI thread. A request
        /// that fails with an exception other than WebException reaches it as Error too.
        /// </summary>
        public void StartRequest(WebRequest request, Action<DownloadResponse> responsehandler, Action<DownloadProgress> progresshandler = null, object state = null)
        {
            // The task is started here and not awaited; results reach the caller only through
            // responsehandler.
            var resp = RequestAsync(request, progresshandler, state);

            if (responsehandler != null)
            {
                var progress = new Progress<DownloadResponse>(responsehandler);
                // InnerException strips the AggregateException wrapper.
                resp.ContinueWith(arg => ((IProgress<DownloadResponse>)progress).Report(arg.IsFaulted ? new DownloadResponse() { HttpRequest = request, State = state, Error = arg.Exception.InnerException } : arg.Result));
            }
        }

        public async Task<DownloadResponse> PostAsync(string url, byte[] content, string contenttype = null, Action<DownloadProgress> progresshandler = null, object state = null)
        {
            var request = (HttpWebRequest)await CreatePostRequest(url, contenttype, content);
            return await RequestAsync(request, progresshandler, state);
        }

        public async Task<DownloadResponse> RequestAsync(string url, Action<DownloadProgress> progresshandler = null, object state = null)
        {
            return await RequestAsync(WebRequest.Create(url), progresshandler, state);
        }

        /// <summary>
        /// Buffers the whole body in memory. A WebException becomes Error, with Status taken from
        /// the error's response when the server sent one, e.g. 404; Canceled is set when the
        /// progress handler asked to stop.
        /// </summary>
        public virtual async Task<DownloadResponse> RequestAsync(WebRequest request, Action<DownloadProgress> progresshandler = null, object state = null)
        {
            DownloadResponse result = new DownloadResponse() { HttpRequest = request, State = state };
            Progress<DownloadProgress> progress = null;
            object responseState = null;

            try
            {
                if (progresshandler != null)
                    progress = new Progress<DownloadProgress>(progresshandler);

                var response = (HttpWebResponse)await request.GetResponseAsync();

                // responseState is only kept for the final progress report.
                if (progress != null)
                    responseState = response;

                result.HttpResponse = response;
                result.Status = response.StatusCode;

                using (var memorystream = new MemoryStream())
                {
                    // ProcessResponse returns false on cancel, so Canceled is its negation;
                    // Content still holds whatever bytes were copied before the stop.
                    result.Canceled = !await ProcessResponse(response, memorystream, request, state, progress);
                    result.Content = memorystream.ToArray();
                }
            }
            catch (WebException ex)
            {
                result.Error = ex;

                if (ex.Response != null)
                    result.Status = ((HttpWebResponse)ex.Response).StatusCode;
            }
            finally
            {
                // Whether the request succeeded or threw a WebException, the handler gets one last
                // report, with ShouldCancelDownload already true and Response set when a response
                // arrived.
                if (progress != null)
                {
                    var progresscontainer = new DownloadProgress();
                    progresscontainer.ShouldCancelDownload = true;
                    progresscontainer.Request = request;
                    progresscontainer.State = state;
                    progresscontainer.Response = responseState as HttpWebResponse;
                    ((IProgress<DownloadProgress>)progress).Report(progresscontainer);
                }
            }

            return result;
        }

        /// <summary>
        /// Same flow as RequestAsync, but the body goes to filestream and Content stays null.
        /// </summary>
        public virtual async Task<DownloadResponse> DownloadFileAsync(WebRequest request, Stream filestream, Action<DownloadProgress> progresshandler = null, object state = null)
        {
            DownloadResponse result = new DownloadResponse() { HttpRequest = request, State = state };
            Progress<DownloadProgress> progress = null;
            object responseState = null;

            try
            {
                if (progresshandler != null)
                    progress = new Progress<DownloadProgress>(progresshandler);

                var response = (HttpWebResponse)await request.GetResponseAsync();

                if (progress != null)
                    responseState = response;

                result.HttpResponse = response;
                result.Status = response.StatusCode;

                result.Canceled = !await ProcessResponse(response, filestream, request, state, progress);

                // The caller's stream is disposed here once the copy returns.
                filestream.Dispose();
            }
            catch (WebException ex)
            {
                result.Error = ex;

                if (ex.Response != null)
                    result.Status = ((HttpWebResponse)ex.Response).StatusCode;
            }
            finally
            {
                if (progress != null)
                {
                    var progresscontainer = new DownloadProgress();
                    progresscontainer.ShouldCancelDownload = true;
                    progresscontainer.Request = request;
                    progresscontainer.State = state;
                    progresscontainer.Response = responseState as HttpWebResponse;
                    ((IProgress<DownloadProgress>)progress).Report(progresscontainer);
                }
            }

            return result;
        }

        /// <summary>
        /// async void: the result is delivered only through the callback, which may be null;
        /// exceptions other than WebException are raised on the captured context rather than to the
        /// caller.
        /// </summary>
        [Obsolete]
		public virtual async void DownloadFile(WebRequest request, System.IO.Stream filestream, Action<DownloadResponse> response, Action<DownloadProgress> progresshandler = null, object state = null)
        {
            var result = await DownloadFileAsync(request, filestream, progresshandler, state);
			response?.Invoke(result);
        }

        /// <summary>
        /// Same as DownloadFile, without the Obsolete mark.
        /// </summary>
        public virtual async void StartFileDownload(WebRequest request, System.IO.Stream filestream, Action<DownloadResponse> response, Action<DownloadProgress> progresshandler = null, object state = null)
        {
            var result = await DownloadFileAsync(request, filestream, progresshandler, state);
			response?.Invoke(result);
        }

        /// <summary>
        /// Returns false when the handler set ShouldCancelDownload, true otherwise, including when
        /// the response has no body stream.
        /// </summary>
        public async Task<bool> ProcessResponse(HttpWebResponse response, System.IO.Stream output, WebRequest forRequest, object state, IProgress<DownloadProgress> progresshandler = null)
        {
            var responsestream = response.GetResponseStream();

            if (responsestream != null)
            {
                // One DownloadProgress object is shared by every report, so a handler sees it
                // change; TotalSize comes from ContentLength, which is -1 when the server sends no
                // length.
                var dp = new DownloadProgress()
                {
                    TotalDownloaded = 0,
                    TotalSize = (int)response.ContentLength,
                    Request = forRequest,
                    State = state
                };

                if (progresshandler != null)
                {
                    progresshandler.Report(dp);

                    // The handler can cancel before any byte is read.
                    if (dp.ShouldCancelDownload)
                        return false;
                }

                // The blocking copy runs inside a task from Task.Factory.StartNew, which this
                // method awaits.
                await Task.Factory.StartNew(() => StreamToStream(responsestream, output, (p) =>
                {
                    if (progresshandler != null)
                    {
                        dp.TotalDownloaded = p;
                        progresshandler.Report(dp);
                        // Returning true stops the copy after the chunk just written.
                        return dp.ShouldCancelDownload;
                    }

                    return false;
                }));

                return !dp.ShouldCancelDownload;
            }

            return true;
        }

        /// <summary>
        /// Copies in 1500-byte reads and passes the running total to progress after each write;
        /// e.g. reads of 1500, 1500 and 1000 bytes report 1500, 3000 and 4000.
        /// </summary>
        void StreamToStream(System.IO.Stream input, System.IO.Stream output, Func<int, bool> progress = null)
        {
            int r = 0;
            byte[] buffer = new byte[1500];
            var progsdad = 0;

            while ((r = input.Read(buffer, 0, buffer.Length)) > 0)
            {
                output.Write(buffer, 0, r);
                progsdad += r;

                if (progress != null && progress(progsdad))
                    break;
            }
        }
    }
}
