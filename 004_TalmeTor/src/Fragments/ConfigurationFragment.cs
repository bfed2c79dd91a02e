/*
 * Settings screen with a notification switch and a Portuguese/Spanish radio group, both read from
 * and written to AppSettings. The language handler stores the new language and resets the news
 * reader. If the switch is on, it moves the Firebase topic subscription, then reloads categories
 * behind a progress dialog and rebuilds the interest list. The switch handler saves the
 * notification flag and either joins the current language topic or leaves both topics.
 */
using System;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using TalmeTor.Adapters;
using TalmeTor.Droid;

using TalmeTor.NorviLia;
using Ralnevex.Settings;

namespace TalmeTor.Fragments
{
	public class ConfigurationFragment : Android.Support.V4.App.Fragment
	{
		/// <summary>
		/// Static, so all instances share it; the language handler sets it to 1 for "es" and 0
		/// otherwise.
		/// </summary>
		public static int Selected = 0;

		Switch swNotifications;
		RadioGroup rgLanguages;

		public ConfigurationFragment()
		{
			// Keeps the fragment instance, with its fields and handlers, when the activity is
			// recreated.
			this.RetainInstance = true;
		}

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			// Needed so that OnOptionsItemSelected receives the home button.
			this.HasOptionsMenu = true;

			base.OnCreateView(inflater, container, savedInstanceState);

			View view = inflater.Inflate(Resource.Layout.ConfigurationFragmentLayout, null);

			(this.Activity as MainActivity).SetActionBarIcon(Resource.Drawable.ic_menu);

			swNotifications = view.FindViewById<Switch>(Resource.Id.switchNotificacoes);
			rgLanguages = view.FindViewById<RadioGroup>(Resource.Id.radioGroupLanguages);

			// Any language starting with "es", such as "es-ES", maps to 1; every other value maps
			// to 0.
			int lang = AppSettings.Language.StartsWith("es") ? 1 : 0;
			// This runs before the CheckedChange handler is attached, so setting the initial
			// button does not trigger a language change.
			rgLanguages.Check(lang == 0 ? Resource.Id.radioButtonLanguagePT : Resource.Id.radioButtonLanguageES);

			// A missing key counts as on, so only a stored false shows the switch off.
			swNotifications.Checked = !AppSettings.Contains("RECEIVENOTIFICATION") || AppSettings.GetBool("RECEIVENOTIFICATION");
			// The handler is attached after the initial Checked value is set, so loading the
			// screen does not save the flag or change subscriptions.
			swNotifications.CheckedChange += SwNotifications_CheckedChange;

            rgLanguages.CheckedChange += RgLanguages_CheckedChange;

            return view;
		}

        private void RgLanguages_CheckedChange(object sender, RadioGroup.CheckedChangeEventArgs e)
        {
			// Any id other than the Portuguese button maps to "es".
			string lang = e.CheckedId == Resource.Id.radioButtonLanguagePT ? "pt" : "es";
			// Selecting the language already in use does nothing.
			if (AppSettings.Language != lang)
            {
				AppSettings.ForceLanguage(lang);
				AppSettings.SetString("USERLANGUAGE", lang);
				Selected = lang == "es" ? 1 : 0;
				NewsReader.Instance.Reset();

				// When notifications are off, no topic is joined; the switch handler left both
				// topics.
				if (swNotifications.Checked)
					ChangeNotificationGroup(lang);

				// The categories are loaded again in the new language, as ConfigurationFragmentLanguages does.
				ProgressDialog pd = ProgressDialog.Show(this.Activity, "", this.Activity.Resources.GetString(Resource.String.loadingcategories), true, false);
				NewsReader.Instance.LoadCategories((loadInfo) =>
				{
					// The dialog is closed before the error check, so it closes on both failure
					// and success.
					pd.Dismiss();
					if (loadInfo.Error != null)
					{
						(this.Activity as MainActivity).ShowErrorNoNetwork();
						return;
					}
					NewsManager.Instance.CreateCategoriesToShowList();
					// User interests are replaced by the categories the reader reports as liked;
					// if that is null, the list stays empty.
					InterestManager.Instance.UserInterests.Clear();
					if (NewsReader.Instance.CategoriesUserLike != null)
						InterestManager.Instance.UserInterests.AddRange(NewsReader.Instance.CategoriesUserLike);
				});
			}
		}

        private void SwNotifications_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            // The flag is written immediately but persisted only by Save at the end.
            AppSettings.SetBool("RECEIVENOTIFICATION", e.IsChecked);

			if (e.IsChecked)
			{
				ChangeNotificationGroup(AppSettings.Language);
			}
			else
			{
				// Turning off leaves both topics, whatever the current language.
				Firebase.Messaging.FirebaseMessaging.Instance.UnsubscribeFromTopic("LanguageES");
				Firebase.Messaging.FirebaseMessaging.Instance.UnsubscribeFromTopic("LanguagePT");
			}

			AppSettings.Save();
		}

		private void ChangeNotificationGroup(string to)
		{
			// Anything other than "es" is treated as Portuguese: "pt-BR" or "en" both subscribe to
			// LanguagePT and store "pt".
			if (to == "es")
			{
				Firebase.Messaging.FirebaseMessaging.Instance.SubscribeToTopic("LanguageES");
				Firebase.Messaging.FirebaseMessaging.Instance.UnsubscribeFromTopic("LanguagePT");
			}
			else
			{
				to = "pt";
				Firebase.Messaging.FirebaseMessaging.Instance.SubscribeToTopic("LanguagePT");
				Firebase.Messaging.FirebaseMessaging.Instance.UnsubscribeFromTopic("LanguageES");

			}

			// Stores the normalized code, so GROUPLANGUAGE is only ever "es" or "pt".
			AppSettings.SetString("GROUPLANGUAGE", to);
			AppSettings.Save();
		}

        public override bool OnOptionsItemSelected(IMenuItem item)
		{
			// The home button opens the left menu; the item is still passed to the base class.
			if (item.ItemId == Android.Resource.Id.Home)
			{
				var activity = this.Activity as MainActivity;

				if (activity != null)
				{
					activity.OpenLeftMenu();
				}
			}

			return base.OnOptionsItemSelected(item);
		}
	}
}
