/*
 * Turns an array of videos into list or grid cells using one of three layouts. On phones, row 0 is
 * a large VideoMain header and the other rows use VideoCell; on tablets, every cell uses
 * VideoCellGrid. Each cell gets its title, a publish date formatted for the language in
 * ConfigurationFragment.Selected, and an image from one of two shared loaders, or a play icon when
 * there is no image URL.
 */
using System.Globalization;
using Android.App;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System;
using TalmeTor.Videos;
using TalmeTor.Fragments;
using Android.Locations;

namespace TalmeTor.Droid.Adapters
{	
	/// <summary>
	/// Holds one cell's child views, kept on the view's Tag. Category and Progress can be null in
	/// layouts that lack them, so they are null-checked before use.
	/// </summary>
	class VideoListAdapterWrapper : Java.Lang.Object
	{
		public TextView Title {get; set;}
		public TextView Category {get; set;}
		public TextView Date {get; set;}
		public ImageView Art {get; set;}
		public ProgressBar Progress { get; set; }
	}

	public class VideosListAdapter : BaseAdapter
	{
		readonly Activity m_Context;
		bool _forTablet;

		public Video[] Videos;
		
		public VideosListAdapter(Activity context, Video[] videos, bool forTablet)
		{
			m_Context = context;
			Videos = videos;
			_forTablet = forTablet;
		}
		
		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			if (position < 0)
			{
				return null;
			}

			View view;
			// A fresh view is inflated on every call instead of reusing convertView, so row 0 on
			// phones can take a different layout from the rows below it.
			if (!_forTablet && position == 0)
			{
				view = m_Context.LayoutInflater.Inflate (Resource.Layout.VideoMain, parent, false);
				if (view == null)
				{
					return null;
				}
			}
			else
			{
				if (_forTablet)
				{
					view = m_Context.LayoutInflater.Inflate (Resource.Layout.VideoCellGrid, parent, false);
				}
				else {
					view = m_Context.LayoutInflater.Inflate (Resource.Layout.VideoCell, parent, false);
				}
				if (view == null)
				{
					return null;
				}
			}

			VideoListAdapterWrapper wrapper = view.Tag as VideoListAdapterWrapper;

			if (wrapper == null)
			{
				wrapper = new VideoListAdapterWrapper ();
				wrapper.Title = view.FindViewById<TextView> (Resource.Id.tvTitle);
				wrapper.Art = view.FindViewById<ImageView> (Resource.Id.ivArtCell);
				wrapper.Date = view.FindViewById<TextView> (Resource.Id.tvDate);
				wrapper.Progress = view.FindViewById<ProgressBar> (Resource.Id.progressBarLoading);
				wrapper.Category = view.FindViewById<TextView> (Resource.Id.tvCategory);
				view.Tag = wrapper;
			}
			
			Util.OverrideFonts (m_Context, view);

			wrapper.Title.Text = Videos [position].Title;
			if (wrapper.Category != null) {
				wrapper.Category.Visibility = ViewStates.Gone;
			}

			// Every row except the first gets a bold title, on tablets as well.
			if (position != 0) {
				wrapper.Title.SetTypeface (wrapper.Title.Typeface, Android.Graphics.TypefaceStyle.Bold);
			}
            
			if (ConfigurationFragment.Selected == 0)
			{
			    // Quoting d makes it a literal, so the pattern puts "de" between the day, the
			    // month name and the year. Selected 0 formats in Brazilian Portuguese and 1 in
			    // Spanish; any other value leaves the date text as it is.
			    wrapper.Date.Text = Videos [position].PublishDate.ToString("dd 'd'e MMMM 'd'e yyyy", CultureInfo.GetCultureInfo("pt-BR"));
			} else if (ConfigurationFragment.Selected == 1) {
			    wrapper.Date.Text = Videos [position].PublishDate.ToString("dd 'd'e MMMM 'd'e yyyy", CultureInfo.GetCultureInfo("es-ES"));
			}
			
			if (Videos[position].ImageUrl != null)
			{
				// The phone header image uses ImgLoader, while the smaller cells use ImgLoader64.
				if (!_forTablet && position == 0)
				{
					MainActivity.ImgLoader.DisplayImage (Videos[position].ImageUrl, wrapper.Art);
				}
				else
				{
					MainActivity.ImgLoader64.DisplayImage (Videos[position].ImageUrl, wrapper.Art);
				}
			}
			else
			{
				wrapper.Art.SetImageResource (Resource.Drawable.play);
				if (wrapper.Progress != null) {
					wrapper.Progress.Visibility = ViewStates.Gone;					
				}
			}
				
			return view;
		}

		public override int Count {
			get { return Videos?.Length ?? 0 ; }
		}

		public override Java.Lang.Object GetItem(int position)
		{
			return Videos[position].Title;
		}

		public override long GetItemId(int position)
		{
			return position;
		}

		public override bool HasStableIds
		{
			get
			{
				return true;
			}
		}
	}
}
