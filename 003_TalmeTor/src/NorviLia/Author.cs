/*
 * Plain data holder for an author record, filled by Json.NET from JSON properties with matching
 * names.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TalmeTor.NorviLia
{
    public class Author
    {
        public int IdAuthor { get; set; }
        public string Name { get; set; }
        public string ThumbUrl { get; set; }
        public string Description { get; set; }
    }
}
