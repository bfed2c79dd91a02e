/*
 * Backs the library's file operations on Android. Paths are built under the context's files or
 * cache folder, and reads, writes, moves, deletes and existence checks go straight to System.IO
 * with the path given. Init must run with a Context before the registered instance is used,
 * because FileURL and OpenResource both read the stored context. Resources are read from the app's
 * packaged assets.
 */
using System.IO;
using Android.Content;
using Android.OS;

namespace Ralnevex.Droid.IO
{
    internal class FileManager : Ralnevex.IO.FileManager
    {
        Context _context;

        public static void Init(Context context)
        {
            new FileManager(context).RegisterInstance();
        }

        public FileManager(Context context)
        {
            _context = context;
        }

        /// <summary>
        /// Joins the file name onto the absolute path of the chosen folder. Any AppDirectories
        /// value other than Application or Cache gives null.
        /// </summary>
        public override string FileURL(Ralnevex.IO.AppDirectories directory, string filename)
        {
            switch (directory)
            {
                case Ralnevex.IO.AppDirectories.Application:
                    return Path.Combine(_context.FilesDir.AbsolutePath, filename);
                case Ralnevex.IO.AppDirectories.Cache:
                    return Path.Combine(_context.CacheDir.AbsolutePath, filename);
            }
            return null;
        }

        public override Stream FileStream(string file, bool towrite = true)
        {
            if (towrite)
            {
                // Create truncates an existing file, so no old trailing bytes stay after shorter data.
                return File.Create(file);
            }
            else
            {
                // Opens the file read-only. A missing file throws rather than being created.
                return File.OpenRead(file);
            }
        }

        public override void Write(string file, byte[] data)
        {
            File.WriteAllBytes(file, data);
        }

        public override byte[] Read(string file)
        {
            return File.ReadAllBytes(file);
        }

        public override void Delete(string file)
        {
            File.Delete(file);
        }

        public override bool Exists(string file)
        {
            return File.Exists(file);
        }

        public override void CreateDirectory(string directory)
        {
            Directory.CreateDirectory(directory);
        }

        public override void Move(string from, string to)
        {
            File.Move(from, to);
        }

        public override Stream OpenResource(string name)
        {
            return _context.Assets.Open(name);
        }

        /// <summary>
        /// Puts a dot between name and extension, so ("logo", "png") opens the asset "logo.png".
        /// </summary>
        public override Stream OpenResource(string name, string extension)
        {
            return OpenResource(string.Format("{0}.{1}", name, extension));
        }

        public override void MarkNoBackup(string file)
        {

        }

    }
}
