// Stand-in for the MonoDroidToolkit image loader: downloads an image, scales it down to the
// loader's size and shows it on the view that still asks for it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.Host;
using Android.Widget;

namespace com.refractored.monodroidtoolkit.imageloader
{
	public class ImageLoader : Java.Lang.Object
	{
		readonly int _requiredSize;
		readonly Dictionary<string, Bitmap> _memory = new Dictionary<string, Bitmap>();
		readonly ConditionalWeakTable<ImageView, string> _wanted = new ConditionalWeakTable<ImageView, string>();

		public ImageLoader(Context context, int requiredSize)
		{
			_requiredSize = requiredSize;
		}

		public void DisplayImage(string url, ImageView imageView)
		{
			DisplayImage(url, imageView, -1);
		}

		/// <summary>
		/// The default image (a drawable id, or -1 for none) shows until the download arrives.
		/// </summary>
		public void DisplayImage(string url, ImageView imageView, int defaultResourceId)
		{
			_wanted.AddOrUpdate(imageView, url);
			if (url != null && _memory.TryGetValue(url, out var cached))
			{
				imageView.SetImageBitmap(cached);
				return;
			}
			if (defaultResourceId > 0)
				imageView.SetImageResource(defaultResourceId);
			if (string.IsNullOrEmpty(url))
				return;
			Task.Run(async () =>
			{
				try
				{
					using (var response = await WebRequest.Create(url).GetResponseAsync())
					using (var memory = new MemoryStream())
					{
						response.GetResponseStream().CopyTo(memory);
						var data = memory.ToArray();
						var options = new BitmapFactory.Options { InJustDecodeBounds = true };
						BitmapFactory.Decode(data, 0, data.Length, url, options);
						int scale = 1;
						while (options.OutWidth / scale / 2 >= _requiredSize && options.OutHeight / scale / 2 >= _requiredSize)
							scale *= 2;
						options.InJustDecodeBounds = false;
						options.InSampleSize = scale;
						var bitmap = BitmapFactory.Decode(data, 0, data.Length, url, options);
						UiThread.Post(() =>
						{
							_memory[url] = bitmap;
							if (_wanted.TryGetValue(imageView, out var wanted) && wanted == url)
								imageView.SetImageBitmap(bitmap);
						});
					}
				}
				catch (WebException ex)
				{
					Phone.Record("log", "W/ImageLoader: " + url + ": " + ex.Message);
				}
			});
		}
	}
}
