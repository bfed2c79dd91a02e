using System;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Ralnevex.Network
{
	/// <summary>
	/// Base of a JSON web service: a method name is appended to ServiceUrl and downloaded through
	/// DownloadManager.
	/// </summary>
	public abstract class RestService
	{
		readonly DownloadManager _downman = new DownloadManager();

		protected abstract string ServiceUrl { get; }

		protected string ComposeUrl(string method)
		{
			return ServiceUrl + method;
		}

		protected virtual async Task<DownloadResponse> Get(string method)
		{
			return await _downman.RequestAsync(ComposeUrl(method));
		}

		/// <summary>
		/// A download error, or a body that does not parse or convert, comes back as Error.
		/// </summary>
		protected ServiceResult<OUT> ParseResult<OUT>(DownloadResponse response, Func<JToken, OUT> convert)
		{
			if (response.Error != null)
				return new ServiceResult<OUT>(response.Error);

			try
			{
				return new ServiceResult<OUT>(convert(JToken.Parse(response.ContentAsString())));
			}
			catch (Exception ex)
			{
				return new ServiceResult<OUT>(ex);
			}
		}
	}

	/// <summary>
	/// Result of a service call. Exactly one of Data and Error is set by the constructors.
	/// </summary>
	public class ServiceResult<OUT>
	{
		public OUT Data { get; private set; }
		public Exception Error { get; private set; }

		public ServiceResult(OUT data)
		{
			Data = data;
		}

		public ServiceResult(Exception error)
		{
			Error = error;
		}
	}
}
