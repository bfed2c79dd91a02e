/*
 * Runs once when the process starts. It initialises the Ralnevex bridge, subscribes the device to
 * a Firebase language topic on first launch, and replaces the MONOSPACE typeface with the bundled
 * font through FontsOverride.
 */
using Android.App;
using Android.Runtime;
using Ralnevex;
using Ralnevex.Settings;
using Firebase.Messaging;
using System;

namespace TalmeTor.Droid
{
    [Application]
    public class App : Application
    {
        public App()
        {
        }

        /// <summary>
        /// Xamarin uses this constructor when it wraps an existing Java instance in a managed
        /// object.
        /// </summary>
        public App(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public override void OnCreate()
        {
            base.OnCreate();
            RalnevexBridge.InitAll(this);
            CheckForNotificationGroup			();   
            FontsOverride.SetDefaultFont(this, "MONOSPACE", "Fonts/lator.ttf");
        }
        
        private void CheckForNotificationGroup ()
        {
             // The stored "GROUPLANGUAGE" key shows a topic was already chosen, so subscribing
             // happens only once. Any language other than "es", such as "en", subscribes to
             // LanguagePT and saves "pt".
             if (AppSettings.Contains ("GROUPLANGUAGE")) {
                return;
             }
            
             var lang = AppSettings.Language;
			 if (lang == "es") {
                FirebaseMessaging.Instance.SubscribeToTopic ("LanguageES");
             } else {
                lang = "pt";
                FirebaseMessaging.Instance.SubscribeToTopic ("LanguagePT");
             }
            
             AppSettings.SetString ("GROUPLANGUAGE", lang);
             AppSettings.Save ();
        }
    }
}
