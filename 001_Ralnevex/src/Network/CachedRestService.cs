/*
 * Caches RestService GET bodies on disk, mapping each ComposeUrl(method) key to a local file path.
 * The map is loaded as JSON from Network/cachelist.dat at construction and rewritten by
 * SaveCacheList after each change. Get with store set writes successful bodies; HasCache and the
 * GetCached overloads read them back and drop entries whose file is gone.
 */
using Ralnevex.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Ralnevex.Network
{
	public abstract class CachedRestService : RestService
	{
		Dictionary<string, string> _cachedFiles;

		/// <summary>
		/// Store flag used by the single-argument Get override.
		/// </summary>
		public bool CacheAll { get; set; }

		public CachedRestService()
		{
			//Init the cached files
			try
			{
				var cache = FileManager.GetDocumentFile("Network/cachelist.dat");
				if (cache.Exists())
					_cachedFiles = JsonConvert.DeserializeObject<Dictionary<string, string>>(cache.ReadAllText());
				else
					_cachedFiles = new Dictionary<string, string>();
			}
			catch
			{
				// Any read or JSON failure starts with an empty map instead of failing
				// construction.
				_cachedFiles = new Dictionary<string, string>();
			}
		}


		public bool HasCache(string method)
		{
			var url = this.ComposeUrl(method);

			if (_cachedFiles.ContainsKey(url))
			{
				//Just to ensure that the filepath is right, if not, remove it
				if (FileManager.FileExists(_cachedFiles[url]))
					return true;

				// The stale entry is removed and the list rewritten, so later calls see a plain
				// miss.
				FileManager.DeleteFile(_cachedFiles[url]);
				_cachedFiles.Remove(url);
				SaveCacheList();
			}

			return false;
		}

		/// <summary>
		/// Null when there is no usable entry; a response with only Error set when reading the file
		/// throws.
		/// </summary>
		public DownloadResponse GetCached(string method)
		{
			var url = ComposeUrl(method);
			DownloadResponse result = null;

			if (_cachedFiles.ContainsKey(url))
			{
				try
				{
					var file = new FileInfo(_cachedFiles[url]);

					if (file.Exists())
					{
						result = new DownloadResponse()
						{
							Content = file.ReadAll()
						};
					}
					else
					{
						// Just to ensure that the filepath is right, if not, remove it
						FileManager.DeleteFile(_cachedFiles[url]);
						_cachedFiles.Remove(url);
						SaveCacheList();
					}
				}
				catch (Exception ex)
				{
					result = new DownloadResponse()
					{
						Error = ex
					};
				}
			}

			return result;
		}

		public OUT GetCached<OUT>(string method)
		{
			return GetCached<OUT>(method, p => p.ToObject<OUT>());
		}

		/// <summary>
		/// A JSON parse or conversion failure returns default(OUT), the same value as a cache miss.
		/// </summary>
		public OUT GetCached<OUT>(string method, Func<JToken, OUT> convertToRes)
		{
			var url = ComposeUrl(method);

			if (_cachedFiles.ContainsKey(url))
			{
				FileInfo file = new FileInfo(_cachedFiles[url]);

				if (file.Exists())
				{
					try
					{
						var access = JToken.Parse(file.ReadAllText());
						return convertToRes(access);
					}
					catch
					{
						return default(OUT);
					}
				}
				else
				{
					FileManager.DeleteFile(_cachedFiles[url]);
					_cachedFiles.Remove(url);
					SaveCacheList();
				}
			}

			return default(OUT);
		}

		protected async Task<ServiceResult<OUT>> Get<OUT>(string method, bool store)
		{
			return await Get<OUT>(method, p => p.ToObject<OUT>(), store);
		}

		protected async Task<ServiceResult<OUT>> Get<OUT>(string method, Func<JToken, OUT> convertToRes, bool store)
		{
			var result = await Get(method, store);
			return ParseResult(result, convertToRes);
		}

		/// <summary>
		/// Always fetches from the network; this path only writes the cache, never reads it.
		/// </summary>
		protected async Task<DownloadResponse> Get(string method, bool store)
		{
			var result = await base.Get(method);

			// Errors and empty bodies are not stored, so an earlier cached copy survives.
			if (store && result.Error == null && result.Content != null && result.Content.Length > 0)
			{
				lock (_cachedFiles)
				{
					var url = ComposeUrl(method);
					FileInfo info;

					// A known URL overwrites its existing file; a new one gets a GUID-named cache
					// file, so repeated stores of one method add no entries.
					if (_cachedFiles.ContainsKey(url))
						info = new FileInfo(_cachedFiles[url]);
					else
					{
						info = FileManager.GetCacheFile(Guid.NewGuid().ToString());
						_cachedFiles[url] = info.FullPath;
					}

					info.WriteAll(result.Content);
					SaveCacheList();
				}
			}

			return result;
		}

		protected override async Task<DownloadResponse> Get(string method)
		{
			//Change the default to Cache, since this is for a cached rest service
			return await Get(method, CacheAll);
		}

		void SaveCacheList()
		{
			var output = JsonConvert.SerializeObject(_cachedFiles);
			var file = FileManager.GetDocumentFile("Network/cachelist.dat");

			if (!FileManager.FileExists(file.DirectoryName))
				FileManager.CreateADirectory(file.DirectoryName);

			file.WriteAll(output);
		}
	}
}
