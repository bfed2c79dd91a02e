/*
 * Reads configuration values from the meta-data entries in the app's own manifest, using the
 * package manager. A missing meta-data bundle or any exception during the lookup gives null, the
 * same result as an absent key.
 */
using Android.Content;

namespace Ralnevex.Droid.Settings
{
    internal class Configuration : Ralnevex.Settings.Configuration
    {
        Context _context;

        public static void Init(Context context)
        {
            new Configuration(context).RegisterInstance();
        }

        public Configuration(Context context)
        {
            _context = context;
        }

        protected override string GetConfiguration(string key)
        {
            try
            {
                var info = _context.PackageManager.GetApplicationInfo(_context.PackageName, Android.Content.PM.PackageInfoFlags.MetaData);
                if (info.MetaData != null)
                {
                    return info.MetaData.GetString(key);
                }
            }
            catch { }
            return null;
        }
    }
}
