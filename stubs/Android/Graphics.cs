// Stand-in for Android: Android.Graphics (colours, typefaces from the app's assets, bitmaps whose
// size is read from the PNG header) and Android.Graphics.Drawables.
using System;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using Android.Content.Res;

namespace Android.Graphics
{
	public struct Color
	{
		public Color(int r, int g, int b)
		{
			R = (byte)r;
			G = (byte)g;
			B = (byte)b;
		}

		public byte R { get; }
		public byte G { get; }
		public byte B { get; }

		public static Color White { get { return new Color(255, 255, 255); } }
		public static Color Black { get { return new Color(0, 0, 0); } }
		public static Color DarkGray { get { return new Color(68, 68, 68); } }

		/// <summary>
		/// Reads #RRGGBB or #AARRGGBB.
		/// </summary>
		internal static Color Parse(string text)
		{
			int value = int.Parse(text.TrimStart('#'), NumberStyles.HexNumber);
			// The alpha byte of #AARRGGBB is dropped, as this struct has none; Android keeps it in
			// the colour's top byte.
			return new Color((value >> 16) & 255, (value >> 8) & 255, value & 255);
		}

		public override string ToString()
		{
			return "#" + R.ToString("X2") + G.ToString("X2") + B.ToString("X2");
		}
	}

	public class Point : Java.Lang.Object
	{
		public int X { get; set; }
		public int Y { get; set; }
	}

	public enum TypefaceStyle
	{
		Normal = 0,
		Bold = 1
	}

	public class Typeface : Java.Lang.Object
	{
		static Typeface MONOSPACE = new Typeface("monospace");

		readonly string _name;

		Typeface(string name)
		{
			_name = name;
		}

		/// <summary>
		/// The font file must be in the app's assets, or this throws as on a device.
		/// </summary>
		public static Typeface CreateFromAsset(AssetManager mgr, string path)
		{
			using (mgr.Open(path))
				return new Typeface(path);
		}

		public override string ToString()
		{
			return _name;
		}
	}

	public class Bitmap : Java.Lang.Object
	{
		internal Bitmap(string source, int width, int height)
		{
			Source = source;
			Width = width;
			Height = height;
		}

		internal string Source { get; private set; }
		public int Width { get; private set; }
		public int Height { get; private set; }

		public override string ToString()
		{
			return Source + " " + Width + "x" + Height;
		}
	}

	/// <summary>
	/// Decodes PNG images: the size comes from the IHDR chunk; anything else gives null.
	/// </summary>
	public static class BitmapFactory
	{
		public class Options : Java.Lang.Object
		{
			public bool InJustDecodeBounds { get; set; }
			public int InSampleSize { get; set; }
			public int OutWidth { get; set; }
			public int OutHeight { get; set; }
		}

		internal static Bitmap Decode(byte[] data, int offset, int length, string source, Options options)
		{
			// Only PNG gives a bitmap here, and no pixels are read; Android also decodes JPEG, GIF
			// and WebP.
			if (length < 24 || data[offset + 1] != 'P' || data[offset + 2] != 'N' || data[offset + 3] != 'G')
				return null;
			int width = (data[offset + 16] << 24) | (data[offset + 17] << 16) | (data[offset + 18] << 8) | data[offset + 19];
			int height = (data[offset + 20] << 24) | (data[offset + 21] << 16) | (data[offset + 22] << 8) | data[offset + 23];
			if (options != null)
			{
				options.OutWidth = width;
				options.OutHeight = height;
				if (options.InJustDecodeBounds)
					return null;
			}
			// Any sample size divides the size as given, so 3 on 300x300 gives 100x100; Android
			// rounds it down to a power of two, giving 150x150.
			int sample = Math.Max(1, options?.InSampleSize ?? 1);
			return new Bitmap(source, width / sample, height / sample);
		}

		public static Bitmap DecodeByteArray(byte[] data, int offset, int length)
		{
			return Decode(data, offset, length, "image", null);
		}

		public static Task<Bitmap> DecodeByteArrayAsync(byte[] data, int offset, int length)
		{
			return Task.FromResult(DecodeByteArray(data, offset, length));
		}

		public static Bitmap DecodeFile(string pathName, Options opts)
		{
			var data = File.ReadAllBytes(pathName);
			return Decode(data, 0, data.Length, Path.GetFileName(pathName), opts);
		}

		public static Task<Bitmap> DecodeFileAsync(string pathName, Options opts)
		{
			return Task.FromResult(DecodeFile(pathName, opts));
		}
	}
}

namespace Android.Graphics.Drawables
{
	public class Drawable : Java.Lang.Object
	{
		internal Drawable(string name)
		{
			Name = name;
		}

		internal string Name { get; private set; }
	}
}
