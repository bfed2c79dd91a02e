/*
 * Registers the Android implementations with the library. InitAll does everything: InitIO
 * registers the file manager and the deflate factory, and InitSettings registers app settings and
 * manifest configuration. The smaller methods let an app register only the parts it needs.
 */
using Android.Content;
namespace Ralnevex
{
    public static class RalnevexBridge
    {
        public static void InitAll(Context context)
        {
            InitIO(context);
            InitSettings(context);
        }

        public static void InitIO(Context context)
        {
            InitFileManager(context);
            InitDeflate();
        }

        public static void InitFileManager(Context context)
        {
            Droid.IO.FileManager.Init(context);
        }


        public static void InitDeflate()
        {
            Droid.IO.Compress.DeflateStream.Init();
        }

        public static void InitAppSettings(Context context)
        {
            Droid.Settings.AppSettings.Init(context);
        }

        public static void InitConfigurations(Context context)
        {
            Droid.Settings.Configuration.Init(context);
        }

        public static void InitSettings(Context context)
        {
            InitAppSettings(context);
            InitConfigurations(context);
        }
    }
}
