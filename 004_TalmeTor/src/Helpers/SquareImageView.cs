/*
 * ImageView that is always square, with its height forced to equal its measured width.
 */
using System;

using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace TalmeTor.Helpers
{
    public class SquareImageView : ImageView
    {
        public SquareImageView(Context context, IAttributeSet attrs)
        : base(context, attrs)
        {
        }

        public SquareImageView(Context context)
        : base(context)
        {
        }

        protected SquareImageView(IntPtr javaReference, JniHandleOwnership transfer)
        : base(javaReference, transfer)
        {
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);

            // The base measure runs first so MeasuredWidth is set; a view measured 300 wide then
            // ends up 300 by 300, whatever height the layout asked for.
            SetMeasuredDimension(MeasuredWidth, MeasuredWidth); // Snap to width
        }
    }
}
