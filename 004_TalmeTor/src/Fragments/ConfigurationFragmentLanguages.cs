/*
 * Two-entry language list: position 0 is Portuguese and position 1 is Spanish. Tapping a row first
 * moves the Firebase language topic, joining the new one only when notifications are on. It then
 * forces and saves the language and reloads categories behind a progress dialog. On success,
 * NewsManager gets the display name and a fresh category list, a toast confirms the change, and
 * interests are rebuilt. The home button swaps back to ConfigurationFragment.
 */
using System;
using System.Collections.Generic;
using System.Text;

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
	public class ConfigurationFragmentLanguages : Android.Support.V4.App.Fragment
	{
		public static int Selected = 0;
		/// <summary>
		/// Localized display names in row order; indexes must match the switch cases 0 and 1.
		/// </summary>
		List<string> items = new List<string>();

		ListView _list;

		public ConfigurationFragmentLanguages()
		{
			// Retains the instance, and with it the items list, across activity recreation.
			this.RetainInstance = true;
		}

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			this.HasOptionsMenu = true;

			base.OnCreateView(inflater, container, savedInstanceState);

			View view = inflater.Inflate(Resource.Layout.ConfigurationFragmentLayout, null);

			(this.Activity as MainActivity).SetActionBarIcon(Resource.Drawable.ic_arrow_back_white);

			items.Add(this.Activity.Resources.GetString(Resource.String.pt));
			items.Add(this.Activity.Resources.GetString(Resource.String.es));

			_list = view.FindViewById<ListView>(Resource.Id.listViewconfig);
			_list.Adapter = new ConfigListAdapter(this.Activity, 2, false);
			_list.ItemClick += (sender, e) =>
			{
				string language = "";
				// Same default as the settings screen: a missing key counts as notifications on.
				bool receive = !AppSettings.Contains("RECEIVENOTIFICATION") || AppSettings.GetBool("RECEIVENOTIFICATION");
				switch (e.Position)
				{
					case 0:
						language = "pt";
						// Subscribing to one topic and dropping the other keeps the device on a
						// single language topic, unless notifications are off.
						if (receive)
							Firebase.Messaging.FirebaseMessaging.Instance.SubscribeToTopic("LanguagePT");
						Firebase.Messaging.FirebaseMessaging.Instance.UnsubscribeFromTopic("LanguageES");
						break;
					case 1:
						language = "es";
						if (receive)
							Firebase.Messaging.FirebaseMessaging.Instance.SubscribeToTopic("LanguageES");
						Firebase.Messaging.FirebaseMessaging.Instance.UnsubscribeFromTopic("LanguagePT");
						break;
				}

				ProgressDialog pd = ProgressDialog.Show(this.Activity, "", this.Activity.Resources.GetString(Resource.String.loadingcategories), true, false);
				
				// The language is saved before categories load, so it stays changed even when
				// loading fails.
				AppSettings.ForceLanguage(language);
				AppSettings.SetString("USERLANGUAGE", language);
				AppSettings.Save();

				NewsReader.Instance.LoadCategories((loadInfo) =>
				{
					// Closed first, so the dialog goes away on error too.
					pd.Dismiss();

					if (loadInfo.Error != null)
					{
						(this.Activity as MainActivity).ShowErrorNoNetwork();
						return;
					}

					// SelectedLanguage receives the localized display name for the tapped row, not
					// the "pt"/"es" code.
					TalmeTor.Droid.NewsManager.Instance.SelectedLanguage = items[e.Position];
					TalmeTor.Droid.NewsManager.Instance.CreateCategoriesToShowList();

					Toast.MakeText(this.Activity, this.Activity.Resources.GetString(Resource.String.changelanguageto) + " " + items[e.Position], ToastLength.Short).Show();

					// Interests are replaced with the newly loaded liked categories; if those are
					// null, the list stays empty.
					InterestManager.Instance.UserInterests.Clear();
					if (NewsReader.Instance.CategoriesUserLike != null)
						InterestManager.Instance.UserInterests.AddRange(NewsReader.Instance.CategoriesUserLike);
				});
			};

			Util.OverrideFonts(this.Activity, view);

			return view;
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			// Replaces this fragment with a new ConfigurationFragment. CommitAllowingStateLoss
			// lets the transaction run even after the activity state has been saved.
			if (item.ItemId == Android.Resource.Id.Home)
			{
				(this.Activity as MainActivity).SetActionBarTitle(this.Activity.Resources.GetString(Resource.String.configuration));
				(this.Activity as MainActivity).SupportFragmentManager.BeginTransaction().SetCustomAnimations(Resource.Animation.fade_in, Resource.Animation.slide_out_right).Replace(Resource.Id.frameLayoutFragments, new ConfigurationFragment()).CommitAllowingStateLoss();
			}

			return base.OnOptionsItemSelected(item);
		}
	}
}
