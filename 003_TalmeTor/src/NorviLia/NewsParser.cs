/*
 * Turns JSON text into News, Author and NewsCategory objects. News items link to categories only
 * through a dictionary the caller passes in, so categories must be parsed and keyed by id before
 * news can be linked to them. Category parsing builds a tree in two passes: the first pass creates
 * every entry and groups child entries by parent id, and the second pass attaches each group to
 * its parent. Only the top-level entries are returned.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace TalmeTor.NorviLia
{
    class NewsParser
    {
        public static News NewsFromJson(string json, Dictionary<int, NewsCategory> categories)
        {
            return NewsFromJson(JObject.Parse(json), categories);
        }

        public static News NewsFromJson(JToken ob, Dictionary<int, NewsCategory> categories)
        {
            return new News
            {
                Id = (int)ob["IdNews"],
                Title = (string)ob["Title"],
                Author = (string)ob["Author"],
                ImgUrl = (string)ob["ImageUrl"],
                ThumbUrl = (string)ob["ThumbUrl"],
                Date = DateTime.Parse((string)ob["PublishDate"], new CultureInfo("en-US")),
                Url = (string)ob["Url"],
                Categories = ((ob as JObject).GetValue("Categories") as JArray)?.Where(p => categories.ContainsKey((int)p)).Select(p => categories[(int)p]).ToArray()
            };
        }

        public static Author[] AuthosListFromJson(string data)
        {
            return JsonConvert.DeserializeObject<Author[]>(data);
        }

        public static News[] NewsListFromJson(string json, Dictionary<int, NewsCategory> categories)
        {
            return JArray.Parse(json).Select(p => NewsFromJson(p, categories)).ToArray();
        }

        public static NewsCategory[] NewsCategoryFromJson(string json)
        {
            return NewsCategoryFromJson<NewsCategory>(json);
        }

        public static NewsCategory[] NewsCategoryFromJson<T>(string json) where T : NewsCategory, new()
        {
            // A null input returns null, not an empty array.
            if (json == null) return null;

            var jsonNews = JArray.Parse(json);

            Dictionary<int, List<T>> subCategories = new Dictionary<int, List<T>>();

            List<T> all = new List<T>();
            List<T> root = new List<T>();

            foreach (var category in jsonNews)
            {
                var newsCategory = new T
                {
                    Id = (int)category["IdCategory"],
                    Name = (string)category["Name"],
                    Level = (int)category["Level"]
                };

                // A null or missing IdParent gives no value, so the entry becomes a root.
                int? parentCategory = (int?)category["IdParent"];

                if (parentCategory.HasValue)
                {
                    if (!subCategories.ContainsKey(parentCategory.Value))
                    {
                        subCategories.Add(parentCategory.Value, new List<T>());
                    }

                    subCategories[parentCategory.Value].Add(newsCategory);

                    newsCategory.ParentCategoryId = parentCategory.Value;
                }
                else
                {
                    root.Add(newsCategory);
                }
                all.Add(newsCategory);
            }

            // This second pass is needed because a child can appear in the array before its
            // parent. Children whose parent id matches no entry are never attached and are not
            // returned.
            foreach (var cat in all)
            {
                if (subCategories.ContainsKey(cat.Id))
                {
                    // Entries with no children keep whatever default SubCategories has.
                    cat.SubCategories = subCategories[cat.Id].OrderBy(p => p.Name).ToArray();
                }
            }

            // Nested entries are reached only through SubCategories, and Level is taken from the
            // JSON rather than computed from depth.
            return root.ToArray();
        }
    }
}
