using Android.App;
using Android.OS;
using Android.Views;

namespace Ralnevex.UI
{
	public abstract class AutoLayoutActivity : Activity
	{

		/// <summary>
		/// Built once in OnCreate from the layout matched to the type.
		/// </summary>
		public View Root { get; private set; }


		/// <summary>
		/// Views the did created. Override for perform a action when the View is Created.
		/// </summary>
		protected virtual void ViewDidCreated() { }

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			if (Root == null)
			{
				Root = AutoLayout.CreateView(this, LayoutInflater);
				// If no layout matches, Root is null and SetContentView receives null.
				SetContentView(Root);
				this.ViewDidCreated();
			}
		}

	}
}
