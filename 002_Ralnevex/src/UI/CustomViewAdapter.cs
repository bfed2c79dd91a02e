using Android.Content;
using Android.Database;
using Android.Views;
using Android.Widget;
using Java.Lang;

namespace Ralnevex.UI
{
	/// <summary>
	/// Adapts an array of values to custom views that each show one TVALUE.
	/// </summary>
	public class CustomViewAdapter<TVIEW,TVALUE> : BaseAdapter where TVIEW : View,ICustomView<TVALUE>
    {

        private Context context;
        private TVALUE[] values;

        public TVALUE[] Values { get { return values; } set { values = value; } }

        public CustomViewAdapter(Context context, TVALUE[] values)
        {
            this.values = values;
            this.context = context;
        }

        /// <summary>
        /// A null array counts as empty.
        /// </summary>
        public override int Count { get { return values?.Length ?? 0; } }

        public override Object GetItem(int position)
        {
			// Wraps the value in a Java object, because the adapter must return one.
			return new CustomValue
			{
				Value = this.values[position],
			};
        }

        public override long GetItemId(int position)
        {
            // The position is used as the id, so ids are not stable if Values is replaced.
            return position;
        }

        /// <summary>
        /// A recycled view of the right type is reused; otherwise a new one is made for the
        /// context. Either way it is given the value at the position.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView as TVIEW ?? (TVIEW)System.Activator.CreateInstance(typeof(TVIEW), context);
            view.Value = values[position];
            return view;
        }

        public class CustomValue : Object
        {
            public TVALUE Value { get; set; }
        }
    }
}
