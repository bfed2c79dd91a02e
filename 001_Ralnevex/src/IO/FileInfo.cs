using System.Text;

namespace Ralnevex.IO
{
	/// <summary>
	/// One file by its full path; every access goes through the registered FileManager. Text is
	/// UTF-8.
	/// </summary>
	public class FileInfo
	{
		public string FullPath { get; private set; }

		public string DirectoryName
		{
			get { return System.IO.Path.GetDirectoryName(FullPath); }
		}

		public FileInfo(string fullpath)
		{
			FullPath = fullpath;
		}

		public bool Exists()
		{
			return FileManager.FileExists(FullPath);
		}

		public byte[] ReadAll()
		{
			return FileManager.ReadFile(FullPath);
		}

		public string ReadAllText()
		{
			var data = ReadAll();
			return Encoding.UTF8.GetString(data, 0, data.Length);
		}

		public void WriteAll(byte[] data)
		{
			FileManager.WriteFile(FullPath, data);
		}

		public void WriteAll(string text)
		{
			WriteAll(Encoding.UTF8.GetBytes(text));
		}
	}
}
