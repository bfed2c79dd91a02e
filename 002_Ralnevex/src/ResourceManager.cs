/*
 * Builds name-to-id lookups from resource classes by reflection. Init takes the types that hold
 * ids, layouts and drawables. A null type leaves that property as it was, so it stays null if it
 * was never set. Each ResourceListed reads every public static field of its type into a dictionary
 * keyed by field name.
 */
using System.Collections.Generic;
using System.Reflection;

namespace Ralnevex
{
    public static class ResourceManager
    {

        public static ResourceListed Id { get; private set; }
        public static ResourceListed Layout { get; private set; }
        public static ResourceListed Drawable { get; private set; }

        public static void Init(System.Type IdType, System.Type LayoutType, System.Type DrawableType)
        {
            if (IdType != null)
            {
                Id = new ResourceListed(IdType);
            }
            if (LayoutType != null)
            {
                Layout = new ResourceListed(LayoutType);
            }
            if (DrawableType != null)
            {
                Drawable = new ResourceListed(DrawableType);
            }

        }

    }

    public class ResourceListed
    {

        public ResourceListed(System.Type resourcetype)
        {
            entries = new Dictionary<string, int>();

            foreach (var field in resourcetype.GetFields(BindingFlags.Static | BindingFlags.Public))
            {
                // The cast throws if a field doesn't hold an int.
                entries.Add(field.Name, (int)field.GetValue(null));
            }

        }

        private Dictionary<string, int> entries;

        public Dictionary<string, int> Entries { get { return entries; } }
    }

}
