/*
 * When IsExpanded is true, this GridView measures itself against a large AtMost height instead of
 * the parent's spec. It then writes the measured height into its layout params, so it sizes to all
 * of its rows. When IsExpanded is false, it measures like a plain GridView.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace TalmeTor.Droid
{
    public class ExpandableHeightGridView : GridView
    {
        public ExpandableHeightGridView(Context context) : base(context)
        {
        }

        public ExpandableHeightGridView(Context context, IAttributeSet attrs) :
            base(context, attrs)
        {
        }

        public ExpandableHeightGridView(Context context, IAttributeSet attrs, int defStyle) :
            base(context, attrs, defStyle)
        {
        }

        bool _isExpanded;

        public bool IsExpanded
        {
            get
            {
                return this._isExpanded;
            }
            set
            {
                this._isExpanded = value;
            }
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            if (IsExpanded)
            {
                // Calculate a value that indicates to ignore 
                // the Y axis (vertical or height) measure 
                var expandSpec = MeasureSpec.MakeMeasureSpec(
                            0xFFFFFF, MeasureSpecMode.AtMost);

                base.OnMeasure(widthMeasureSpec, expandSpec);

                // Setting LayoutParameters.Height makes later layout passes use the full content
                // height. This needs LayoutParameters to be non-null, which holds once the view
                // has been added to a parent.
                LayoutParameters.Height = this.MeasuredHeight;
            }
            else
            {
                // Indicate the view already knows how to handle 
                // its own measurement, so don't override
                base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
            }

        }
    }
}
