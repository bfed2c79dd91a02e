/*
 * A node of the category tree, with subcategories and loaded stories; News is virtual so a cached
 * subclass can fill it lazily.
 */
namespace TalmeTor.NorviLia
{
	public class NewsCategory
	{
		public int Id { get; set; }

		public string Name { get; set; }

		public int Level { get; set; }

		public NewsCategory[] SubCategories { get; set; }

		public virtual News[] News { get; set; }

		public int ParentCategoryId { get; set; }

        public bool IsColumn { get; set; }

	}
}
