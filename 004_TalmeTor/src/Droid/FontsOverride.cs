/*
 * Replaces one of Typeface's static fields, such as MONOSPACE, with a font loaded from the app's
 * assets, so views that ask for that built-in typeface get the bundled font. Reflection makes the
 * field writable. If the field cannot be found or set, the error message is printed and the
 * previous typeface stays.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Java.Lang.Reflect;
using System;

namespace TalmeTor.Droid
{
    public class FontsOverride
    {
        public static void SetDefaultFont(Context context, String staticTypefaceFieldName, String fontAssetName)
        {
            Typeface customFontTypeface = Typeface.CreateFromAsset(context.Assets, fontAssetName);
            ReplaceFont(staticTypefaceFieldName, customFontTypeface);
        }

        protected static void ReplaceFont(String staticTypefaceFieldName, Typeface newTypeface)
        {
            try
            {
                Field staticField = newTypeface.Class.GetDeclaredField(staticTypefaceFieldName);
                staticField.Accessible = true;
                staticField.Set(null, newTypeface);
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);
            }
        }
    }
}
