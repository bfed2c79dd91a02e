using Ralnevex.IO;
using Ralnevex.Network;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace Ralnevex.Network
{
	public class CachedDownloadManager : DownloadManager
	{
		static CachedDownloadManager _instance;
		Dictionary<string, string> localReference;

		public static CachedDownloadManager Instance
		{
			get
			{
				if (_instance == null)
					_instance = new CachedDownloadManager();

				return _instance;
			}
		}

		private CachedDownloadManager()
		{
			localReference = new Dictionary<string, string>();

			if (FileManager.FileExists(FileManager.GetDocumentFilePath("__cached.data")))
			{
				var content = FileManager.ReadFile(FileManager.GetDocumentFilePath("__cached.data"));
				var references = System.Text.Encoding.UTF8.GetString(content, 0, content.Length).Split('\n');

				foreach (var refs in references)
				{
					var r = refs.Split('>');

					//Ensure that the file really exists
					if (r.Length == 2 && FileManager.FileExists(FileManager.GetCacheFilePath(r[1])))
						localReference.Add(r[0], r[1]);
				}
			}
		}

		/// <summary>
		/// Rewrites the whole index from the dictionary each time, so removals and additions both
		/// persist.
		/// </summary>
		void SaveLocalReference()
		{
			lock (this)
			{
				var output = string.Join("\n", localReference.Select(p => p.Key + ">" + p.Value));
				FileManager.WriteFile(FileManager.GetDocumentFilePath("__cached.data"), System.Text.Encoding.UTF8.GetBytes(output));
				FileManager.SetNoBackup(FileManager.GetDocumentFilePath("__cached.data"));
			}
		}

		public async override Task<DownloadResponse> RequestAsync(WebRequest request, Action<DownloadProgress> progresshandler, object state)
		{
			// Concatenating with "" gives the Uri's string form, which is the cache key used in
			// localReference and the index file.
			var url = request.RequestUri + "";

			//Do we have this image cached? Otherwhise we download to a new cache and add a item to the cache dictionary.
			if (localReference.ContainsKey(url) && FileManager.FileExists(FileManager.GetCacheFilePath(localReference[url])))
			{
				// On a cache hit no network request is made. Status is set to OK without any
				// response, and Content is read lazily from the file.
				return new CacheDownloadResponse(FileManager.GetCacheFilePath(localReference[url]))
				{
					HttpRequest = request as HttpWebRequest,
					State = state,
					Status = HttpStatusCode.OK
				};
			}
			else
			{
				// A random name gives each download its own cache file. Only localReference links
				// it back to the URL.
				var fileName = Path.GetRandomFileName();
				var filepath = FileManager.GetCacheFilePath(fileName);

				//We are downloading usign a frame buffer of 1500bytes, so even if the file is somehow corrupt (ie, cached while downloading)
				//this would only change the content of this frame, leaving the remaings and the transition between frames untouched. Sad for the
				//user that will see a picture with this row flaw, but anyway, by increasing progressively the frame size to reduce overhead, 
				//you probably will increase the probability for this problem to happen.

				var stream = FileManager.GetFileStream(filepath, true);
				DownloadResponse result;
				try
				{
					result = await DownloadFileAsync(request, stream, progresshandler, state);
				}
				finally
				{
					stream.Dispose();
				}

				//Copy the base stuff from the result
				var result2 = new CacheDownloadResponse(filepath)
				{
					Canceled = result.Canceled,
					State = result.State,
					Error = result.Error,
					HttpRequest = result.HttpRequest,
					HttpResponse = result.HttpResponse,
					Status = result.Status
				};

				// A failed or cancelled download is never indexed, so the next request for the URL
				// downloads again.
				if (result.Error != null || result.Canceled)
					result2.FilePath = null; //We do not want to have a reference to a failed file
				else
				{
					// Indexing and saving right away lets the entry survive a restart.
					lock (this)
					{
						localReference[url] = fileName;
						SaveLocalReference();
					}
				}

				return result2;
			}
		}
	}
}
