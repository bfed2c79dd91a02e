/*
 * Download result whose bytes stay in the file at FilePath until Content is first read, then are
 * kept in the base property.
 */
using Ralnevex.IO;

namespace Ralnevex.Network
{
	public class CacheDownloadResponse : DownloadResponse
	{
		public override byte[] Content
		{
			get
			{
				if (base.Content == null && FilePath != null)
					Content = FileManager.ReadFile(FilePath);

				return base.Content;
			} 
			set
			{
				base.Content = value;
			}
		}

		public string FilePath { get; set; }

		public CacheDownloadResponse(string filepath)
		{
			FilePath = filepath;
		}
	}
}
