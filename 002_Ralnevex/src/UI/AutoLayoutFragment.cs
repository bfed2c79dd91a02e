/*
 * Fragment base that builds its view from the layout AutoLayout finds and keeps it in Root.
 */
using Android.App;
using Android.OS;
using Android.Views;

namespace Ralnevex.UI
{
    public abstract class AutoLayoutFragment : Fragment
    {

         public View Root { get; set; }

        protected virtual void ViewDidCreated() { }

        /// <summary>
        /// Later calls return the stored Root, so the same view and injected fields are reused. If
        /// no layout is found, the base view is used and ViewDidCreated doesn't run.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            if (Root != null)
            {
                return Root;
            }
            else
            {

                if (Root == null)
                {
                    Root = AutoLayout.CreateView(this,inflater);
                    if(Root!=null){
                        ViewDidCreated();
                        return Root;   
                    }
                }

            }
            return base.OnCreateView(inflater, container, savedInstanceState);
        }



    }
}
