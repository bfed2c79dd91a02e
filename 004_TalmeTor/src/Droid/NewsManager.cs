/*
 * Single shared store of the navigation and search state that activities pass to each other: the
 * selected news and category, the latest search results, a news cache, and the categories to show
 * with their back stack. An activity sets these fields before it starts the next screen, and that
 * screen reads them here instead of from the Intent.
 */
using System.Collections.Generic;
using System.Linq;
using TalmeTor.NorviLia;

namespace TalmeTor.Droid
{
    public class NewsManager
    {
        private static NewsManager _instance;

        public News SelectedNews { get; set; }
        public NewsCategory SelectedCategory { get; set; }

        public List<News> SearchNews = new List<News>();

        public List<News> NewsCache = new List<News>();

        public List<NewsCategory> CategoriesToShow = new List<NewsCategory>();

        /// <summary>
        /// The parents of the subcategory list shown, nearest last: pushed on each step down, popped by Back.
        /// </summary>
        public Stack<NewsCategory> ReturnCategories = new Stack<NewsCategory>();

        public string SearchTitle { get; set; }

        public string SearchQuery { get; set; }

        public bool EmptySearch { get; set; }

        public string SelectedLanguage { get; set; }

        private NewsManager() {
            EmptySearch = false;
        }

        public static NewsManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new NewsManager();
                }
                return _instance;
            }
        }

        public bool NewsInCache (News[] newsToCheck)
        {
            // Returns true only when newsToCheck is non-null and every item in it is already in
            // NewsCache, compared by News's own equality through Except. An empty array returns
            // true, and null returns false.
            News[] cache = NewsManager.Instance.NewsCache.ToArray();
            if (newsToCheck != null)
            {
                IEnumerable<News> tmp = newsToCheck.Except(cache);
                if (tmp.Any() == false)
                {
                    return true;
                }
            }
            return false;
        }

        public void CreateCategoriesToShowList()
        {
            // Replaces CategoriesToShow with the subcategories of NewsReader.Categories[1];
            // indexing throws if there are fewer than two categories.
            NewsManager.Instance.CategoriesToShow.Clear();
            NewsManager.Instance.CategoriesToShow.AddRange(NewsReader.Instance.Categories[1].SubCategories);
        }


    }
}
