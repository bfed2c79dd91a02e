/*
 * Keeps one process-wide FileManager. A platform subclass calls RegisterInstance, and the static
 * helpers forward reads, writes, existence checks, deletes, directories, streams and no-backup
 * marks to that instance. The path helpers turn a file name into a full path in the application or
 * cache directory through FileURL, and GetDocumentFile and GetCacheFile wrap that path in a
 * FileInfo. Any static call made before registration fails on the null instance, and a later
 * registration replaces the earlier one.
 */
using System.IO;

namespace Ralnevex.IO
{
	/// <summary>
	/// Selects the base folder that FileURL resolves a name against: GetDocumentFilePath passes
	/// Application and GetCacheFilePath passes Cache.
	/// </summary>
	public enum AppDirectories
	{
		Application,
		Cache
	}

	/// <summary>
	/// Global file access point, in the single-instance pattern of AppSettings: the platform
	/// subclass calls RegisterInstance, and every static member forwards to that instance.
	/// </summary>
	public abstract class FileManager
	{
		static FileManager _instance;

		protected void RegisterInstance()
		{
			_instance = this;
		}

		public abstract string FileURL(AppDirectories directory, string filename);
		/// <summary>
		/// towrite defaults to true only for direct callers; GetFileStream always passes its own
		/// value.
		/// </summary>
		public abstract Stream FileStream(string file, bool towrite = true);
		public abstract void Write(string file, byte[] data);
		public abstract byte[] Read(string file);
		public abstract void Delete(string file);
		public abstract bool Exists(string file);
		public abstract void CreateDirectory(string directory);
		public abstract void Move(string from, string to);
		public abstract Stream OpenResource(string name);
		public abstract Stream OpenResource(string name, string extension);
		public abstract void MarkNoBackup(string file);

		public static byte[] ReadFile(string file)
		{
			return _instance.Read(file);
		}

		public static void WriteFile(string file, byte[] data)
		{
			_instance.Write(file, data);
		}

		public static bool FileExists(string file)
		{
			return _instance.Exists(file);
		}

		public static void DeleteFile(string file)
		{
			_instance.Delete(file);
		}

		public static void CreateADirectory(string directory)
		{
			_instance.CreateDirectory(directory);
		}

		public static Stream GetFileStream(string file, bool towrite)
		{
			return _instance.FileStream(file, towrite);
		}

		public static string GetDocumentFilePath(string filename)
		{
			return _instance.FileURL(AppDirectories.Application, filename);
		}

		public static string GetCacheFilePath(string filename)
		{
			return _instance.FileURL(AppDirectories.Cache, filename);
		}

		public static FileInfo GetDocumentFile(string filename)
		{
			return new FileInfo(GetDocumentFilePath(filename));
		}

		public static FileInfo GetCacheFile(string filename)
		{
			return new FileInfo(GetCacheFilePath(filename));
		}

		public static void SetNoBackup(string file)
		{
			_instance.MarkNoBackup(file);
		}
	}
}
