/*
 * Marks a class or field with a layout or view id; 0 means look it up by name.
 */
using System;
namespace Ralnevex.UI
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Field)]
    public class FromLayoutAttribute : Attribute
    {

        public FromLayoutAttribute() { }
        public FromLayoutAttribute(int id) {
            this.Id = id;
        }

        public int Id { get; set; }
    }
}
