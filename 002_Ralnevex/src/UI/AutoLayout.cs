using System.Collections.Generic;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.Views;

namespace Ralnevex.UI
{
    /// <summary>
    /// Make Activity to be reformated by XML
    /// </summary>
    /// 
    /// Fields (injections) from the Activity will be automatically linked to the XML markup, where are defined the ID.
    /// Id will be inject with the string that match to the ID specified in FromLayoutAttribute. If the id value is 0, Id will be inject with the string that match by the name of the variable.
    /// If this is a View, the type of the Field must be the same of the XML markup variable

    public class AutoLayout
    {

        /// <summary>
        /// Auratizes the view.
        /// </summary>
        /// <param name="vg">The view will be autolayoutted (reformated by a XML).</param>
        /// <param name="context">Context.</param>
        public static void AutoLayoutViewGroup(ViewGroup vg, Context context)
        {
            // Inflates the matched layout into the group itself, then injects the marked fields.
            int layoutId = GetLayoutId(vg);

            // No matching layout leaves the group untouched.
            if (layoutId == 0)
            {
                return;
            }

            View.Inflate(context, layoutId, vg);

            // Inject fields marked with FromLayoutAttribute
            foreach (var pair in GetLayoutFields(vg))
            {
                View view = vg.FindViewById(pair.Key.Id);
                if (view != null)
                {
                    pair.Value.SetValue(vg, view);
                }
            }
        }

        /// <summary>
        /// Auratizes the activity.
        /// </summary>
        /// <param name="activity">The Activity must be auratized.</param>
        public static View CreateView(Activity activity, LayoutInflater inflater)
        {
            return CreateViewForElement(activity, inflater);
        }

        /// <summary>
        /// Auratizes the fragment.
        /// </summary>
        /// <param name="fragment">The Fragment must be auratized.</param>
        public static View CreateView(Fragment fragment, LayoutInflater inflater)
        {
            return CreateViewForElement(fragment, inflater);
        }

        /// <summary>
        /// Auratizes the element.
        /// </summary>
        /// <param name="element">The element will be auratized.</param>
        /// <param name="inflater">Inflater.</param>
        private static View CreateViewForElement(object element, LayoutInflater inflater)
        {
            // The element must be the object whose fields are injected, because the same object is
            // used for both lookup and assignment.
            int layoutId = AutoLayout.GetLayoutId(element);

            if (layoutId == 0)
            {
                return null;
            }

            // Inflated without a parent, so layout parameters on the root element are ignored.
            View view = inflater.Inflate(layoutId, null);

            // Inject fields marked with FromLayoutAttribute
            foreach (var pair in GetLayoutFields(element))
            {
                View v = view.FindViewById(pair.Key.Id);
                // A field whose id is not found in the layout keeps its previous value.
                if (v != null)
                {
                    // The field type must accept the view type, or SetValue throws.
                    pair.Value.SetValue(element, v);
                }
            }

            return view;
        }


        /// <summary>
        /// Only private and protected instance fields are scanned. Public fields and fields
        /// declared on base classes are skipped.
        /// </summary>
        private static Dictionary<FromLayoutAttribute, System.Reflection.FieldInfo> GetLayoutFields(object element)
        {

            var fields = new Dictionary<FromLayoutAttribute, System.Reflection.FieldInfo>(ReferenceEqualityComparer.Instance);


            foreach (var field in element.GetType().GetFields(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance))
            {
                var at = field.GetCustomAttribute<FromLayoutAttribute>();
                if (at != null)
                {

                    // The resolved id is written back into the attribute instance. Later calls may
                    // reuse that instance and then skip this lookup.
                    if (at.Id == 0)
                    {
                        // A field whose name has no matching id is silently skipped.
                        if (!ResourceManager.Id.Entries.ContainsKey(field.Name))
                        {
                            continue;
                        }

                        at.Id = ResourceManager.Id.Entries[field.Name];

                    }

                    // Keyed by attribute instance, compared by reference; each field has its own
                    // instance, so two fields can share an id without a key clash.
                    fields.Add(at, field);

                }

            }

            return fields;
        }

        /// <summary>
        /// The order is: explicit attribute id, then a layout named like the type, then the type
        /// name plus "Layout". Example: type Home matches a layout "Home", else "HomeLayout".
        /// </summary>
        private static int GetLayoutId(object element)
        {
            var type = element.GetType();

            var fromAttr = type.GetCustomAttribute<FromLayoutAttribute>();

            // Check if FromLayoutAttribute is declared, and get the id for the layout
            if (fromAttr != null && fromAttr.Id != 0)
            {
                return fromAttr.Id;
            }

            string layoutResource = type.Name;
            // Requires ResourceManager.Init to have set Layout, otherwise this throws.
            if (ResourceManager.Layout.Entries.ContainsKey(layoutResource))
            {
                return ResourceManager.Layout.Entries[layoutResource];
            }

            // Set auto-layout based on the activity name
            layoutResource = type.Name + "Layout";
            if (ResourceManager.Layout.Entries.ContainsKey(layoutResource))
            {
                return ResourceManager.Layout.Entries[layoutResource];
            }

            return 0;
        }
    }
}
