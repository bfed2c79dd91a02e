// Stand-in for Android: Android.Text, Android.Text.Style and Android.Media as the app uses them.
using System.Text.RegularExpressions;

namespace Android.Text
{
	public interface ISpanned : Java.Lang.ICharSequence
	{
	}

	public static class Html
	{
		/// <summary>
		/// The text of the HTML, without its tags.
		/// </summary>
		public static ISpanned FromHtml(string source)
		{
			// Entities stay undecoded and no formatting spans are kept, unlike Android's
			// Html.fromHtml.
			return new SpannableString(Regex.Replace(source, "<[^>]*>", ""));
		}
	}

	public enum SpanTypes
	{
		ExclusiveExclusive = 33
	}

	public class SpannableString : Java.Lang.Object, ISpanned
	{
		readonly string _text;

		public SpannableString(string source)
		{
			_text = source;
		}

		public int Length()
		{
			return _text.Length;
		}

		public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags)
		{
		}

		public override string ToString()
		{
			return _text;
		}
	}
}

namespace Android.Text.Style
{
	public class ForegroundColorSpan : Java.Lang.Object
	{
		public ForegroundColorSpan(Graphics.Color color)
		{
		}
	}
}

namespace Android.Media
{
	public class MediaPlayer : Java.Lang.Object
	{
		public interface IOnCompletionListener
		{
			void OnCompletion(MediaPlayer mp);
		}

		public interface IOnBufferingUpdateListener
		{
			void OnBufferingUpdate(MediaPlayer mp, int percent);
		}

		public void Release()
		{
		}
	}
}
