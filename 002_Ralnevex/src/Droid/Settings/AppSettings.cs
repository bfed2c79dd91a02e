/*
 * Keeps the library's key-value settings in the app's default shared preferences. Reads go
 * directly to the preferences and return a fixed default when a key is missing. Every put and
 * delete goes to the one editor made in the constructor, and nothing is written until Persist
 * commits it. Doubles are stored as invariant-culture strings, because the preferences have no
 * double type. The app language is derived from the current culture and is not stored.
 */
using System;
using System.Globalization;
using System.Threading;
using Android.Content;
using Android.OS;
using Android.Preferences;
using Ralnevex.Settings;

namespace Ralnevex.Droid.Settings
{
    internal class AppSettings : Ralnevex.Settings.AppSettings
    {

        ISharedPreferences settings;
        ISharedPreferencesEditor editor;

        public static void Init(Context context)
        {
            new AppSettings(context).RegisterInstance();
        }

        protected AppSettings(Context context)
        {
            settings = PreferenceManager.GetDefaultSharedPreferences(context);
            editor = settings.Edit();


        }

        protected override string AppLanguage
        {
            get
            {

                // Any culture whose two-letter code starts with "es" gives "es". Every other
                // culture, such as "en", falls back to "pt".
                if (CultureInfo.CurrentCulture.TwoLetterISOLanguageName.StartsWith("es"))
                {
                    return "es";
                }

                return "pt";
            }


        }

        /// <summary>
        /// Only the calling thread's culture and UI culture change; other threads keep theirs.
        /// </summary>
        protected override void SetAppLanguage(string language)
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo(language);
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(language);
        }

        protected override bool ContainsKey(string key)
        {
            return settings.Contains(key);
        }

        protected override bool Bool(string key)
        {
            return settings.GetBoolean(key, false);
        }

        protected override int Int32(string key)
        {
            return settings.GetInt(key, 0);
        }

        protected override float Float(string key)
        {
            return settings.GetFloat(key, 0);
        }

        /// <summary>
        /// A missing key reads as "0". Text that doesn't parse leaves TryParse's out value at 0.
        /// Both cases give 0.0.
        /// </summary>
        protected override double Double(string key)
        {
            double value = 0;
            double.TryParse(settings.GetString(key, "0"), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
            return value;
        }

        protected override string String(string key)
        {
            return settings.GetString(key, null);
        }

        protected override void PutBool(string key, bool value)
        {
            editor.PutBoolean(key, value);
        }

        protected override void PutInt32(string key, int value)
        {
            editor.PutInt(key, value);
        }

        protected override void PutFloat(string key, float value)
        {
            editor.PutFloat(key, value);
        }

        protected override void PutDouble(string key, double value)
        {
            // Written and read in the invariant culture, so a language change doesn't alter the value.
            editor.PutString(key, value.ToString(CultureInfo.InvariantCulture));
        }

        protected override void PutString(string key, string value)
        {
            editor.PutString(key, value);
        }

        protected override void DeleteKey(string key)
        {
            editor.Remove(key);
        }

        /// <summary>
        /// Commit synchronously writes all edits queued on the shared editor since the last call.
        /// </summary>
        protected override void Persist()
        {
            editor.Commit();
        }

    }
}
