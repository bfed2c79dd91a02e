/*
 * Fetches categories, category stories, story content, writers and search results from the news
 * service, and reports each result to a callback as a LoadInfo. The category tree is first read
 * from the NewsVault cache when the single instance is built, and is replaced when LoadCategories
 * finishes. Every category is also indexed by Id in _allCategories, which the parser uses to
 * resolve the categories that stories refer to. Concurrent requests for the category list, or for
 * one category's stories, share one download: callers queue handlers, and the completion method
 * calls them all and then clears the queue. Raw downloads are written to NewsVault before parsing
 * so a later start can work from the cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ralnevex.IO;
using Ralnevex.Network;
using Ralnevex.Settings;

namespace TalmeTor.NorviLia
{
	public class NewsReader
	{
		/// <summary>
		/// Codes sent as the l parameter; Language picks 2 when the app language starts with "es",
		/// else 1.
		/// </summary>
		private const byte SpanishLanguage = 2;
		private const byte PortugueseLanguage = 1;

		private static NewsReader _instance;
		private DownloadManager _downman;
		private NewsCategory[] _categories;
        private NewsCategory[] _userslike;
		/// <summary>
		/// Holds the same objects as _categories plus every nested subcategory, keyed by Id.
		/// </summary>
		private Dictionary<int, NewsCategory> _allCategories;
		/// <summary>
		/// Pending story downloads per category object, with the handlers waiting on each; an entry
		/// exists only while its download runs. Keys compare by reference, since NewsCategory does
		/// not override equality.
		/// </summary>
		private Dictionary<NewsCategory, List<Action<LoadInfo<News[]>>>> categoriesLoadListeners;
		/// <summary>
		/// Handlers waiting on the pending category-list download; null when none is running, which
		/// is how LoadCategories knows to start one.
		/// </summary>
		private List<Action<LoadInfo<NewsCategory[]>>> downCategoriesListeners;

        /// <summary>
        /// Created on first access; building it reads the cached category list from NewsVault.
        /// </summary>
        public static NewsReader Instance
		{
			get
			{
				if(_instance == null)
				{
					_instance = new NewsReader();
				}
				return _instance;
			}
		}

		public NewsCategory[] Categories
		{
			get
			{
				return _categories;
			}
		}

        /// <summary>
        /// Built lazily from the CATEGORIESUSERLIKED setting, and null while no category map
        /// exists. Saved Ids are mapped to the current category objects and Ids missing from the
        /// map are dropped, so "3;7;99" with no category 99 gives two entries. Setting _userslike
        /// to null forces this rebuild.
        /// </summary>
        public NewsCategory[] CategoriesUserLike
        {
            get
            {
                if ((_userslike == null) && (_allCategories != null))
                {
                    string categories = AppSettings.GetString("CATEGORIESUSERLIKED");
                    if (!string.IsNullOrWhiteSpace(categories))
                    {
                        _userslike = categories.Split(';').Select((p) => int.Parse(p)).Where((p) => _allCategories.ContainsKey(p)).Select((p) => _allCategories[p]).ToArray();
                    }
                    else
                    {
                        _userslike = new NewsCategory[0];
                    }
                }
                return _userslike;
            }
        }

        public void AddCategoryLike(NewsCategory category)
        {
            // Reading the property first loads the stored list, so the new category is appended to
            // it rather than replacing it. A category already present is appended again.
            if (CategoriesUserLike!=null)
            {
                _userslike = _userslike.Concat(new NewsCategory[] { category }).ToArray();
            }
            else
            {
                _userslike = new[] { category };   
            }

            // Stored as Ids joined by ';', so categories 3 and 7 give "3;7".
            string toSave = string.Join(";", _userslike.Select((p) => p.Id));

            AppSettings.SetString("CATEGORIESUSERLIKED", toSave);
            AppSettings.Save();
        }

        public bool HasUserLiked(NewsCategory category)
        {
            // Matches by Id, so a category object from a newer download still matches one saved
            // earlier.
            return CategoriesUserLike.Any((p) => p.Id == category.Id);
        }


        /// <summary>
        /// Does nothing while no categories are loaded. Reading CategoriesUserLike first ensures
        /// that the stored list is loaded before removal.
        /// </summary>
        public void RemoveCategoryLike(NewsCategory category)
        {
            if (CategoriesUserLike != null)
            {
                // Removes every entry with this Id, repeats included.
                _userslike = _userslike.Where((p) => p.Id != category.Id).ToArray();
                string toSave = string.Join(";", _userslike.Select((p) => p.Id));
                AppSettings.SetString("CATEGORIESUSERLIKED", toSave);
                AppSettings.Save();
            }
        }

        private NewsReader()
		{
			_downman = new DownloadManager();
			categoriesLoadListeners = new Dictionary<NewsCategory, List<Action<LoadInfo<News[]>>>>();

			// Cached categories are parsed as NewsCategoryCached, whose News getter fills itself
			// from the per-category cache file on first read.
			_categories = NewsParser.NewsCategoryFromJson<NewsCategoryCached>(NewsVault.Instance.GetCategoriesJson());

            if (_categories != null)
            {
                // The map is built only when parsing gave an array; otherwise it stays null until
                // a download completes.
                _allCategories = new Dictionary<int, NewsCategory>();
                UpdateDictionary(_categories);
            }

		}

        public void LoadCategories(Action<LoadInfo<NewsCategory[]>> completionhandler)
        {
            lock (this)
            {
                // A null list means no download is running, so this caller creates the list and
                // starts the request; later callers before completion only join it.
                if (downCategoriesListeners == null)
                {
                    downCategoriesListeners = new List<Action<LoadInfo<NewsCategory[]>>>();
                    _downman.StartRequest(string.Format("http://newsfeed.example/api/categories?l={0}", Language()), CategoriesDownloadCompleted);
                }

                // The same delegate is registered once, so repeated calls with one handler get one
                // callback.
                if (!downCategoriesListeners.Contains(completionhandler))
                {
                    downCategoriesListeners.Add(completionhandler);
                }
            }
        }

        private void CategoriesDownloadCompleted(DownloadResponse response)
        {
			lock(this)
			{
                if (response.Error == null)
                {

                    string json = response.ContentAsString();
                    // The raw bytes are stored before parsing so the next start can build the tree
                    // from them.
                    NewsVault.Instance.SaveCategories(response.Content);
                    _categories = NewsParser.NewsCategoryFromJson<NewsCategory>(json);
                    _allCategories = new Dictionary<int, NewsCategory>();
                    // Liked categories still point at the old objects; clearing forces
                    // CategoriesUserLike to remap the saved Ids onto the new tree.
                    _userslike = null;
                    UpdateDictionary(_categories);

                    foreach (var item in downCategoriesListeners)
                    {
                        // Each handler runs while the lock is held and receives the same array.
                        item(new LoadInfo<NewsCategory[]>(_categories));
                    }
                }
                else
                {
                    foreach (var item in downCategoriesListeners)
                    {
                        item(new LoadInfo<NewsCategory[]>(response.Error));
                    }
                }
                // Clearing the list lets the next LoadCategories start a fresh download, after
                // success or failure.
                downCategoriesListeners = null;
            }
        }
			
		public void LoadCategoryNews(NewsCategory category, Action<LoadInfo<News[]>> completionhandler)
		{
            // Columns are fetched through the writer endpoint with the category Id as the writer
            // Id; these requests are not shared between callers, and News is left unchanged on
            // failure.
            if (category.IsColumn)
            {
                LoadNewsByAuthor(category.Id, (p) =>
                {
                    if (p.Data != null)
                    {
                        category.News = p.Data;
                    }
                    completionhandler(p);
                });
            }
            else
            {
                lock (categoriesLoadListeners)
                {
                    // Only the first caller for this category object starts the download, passing
                    // the category as request state so the completion can find its handlers.
                    if (!categoriesLoadListeners.ContainsKey(category))
                    {
                        categoriesLoadListeners.Add(category, new List<Action<LoadInfo<News[]>>>());
                        _downman.StartRequest(string.Format("http://newsfeed.example/api/NewsByCategory?l={0}&idcategory={1}", Language(), category.Id), CategoryNewsDownloadCompleted, null, category);
                    }

                    // The handler is added even if already present, so one handler registered
                    // twice is called twice.
                    categoriesLoadListeners[category].Add(completionhandler);
                }

            }

		}


        public void SearchNews(string query, Action<LoadInfo<News[]>> handler)
        {
            // The query is URL encoded, so spaces, '&' and '#' stay part of it.
            _downman.StartRequest(string.Format("http://newsfeed.example/api/querynews?l={0}&query={1}", Language(), Uri.EscapeDataString(query)), (obj) =>
            {

                if (obj.Error == null)
                {
                    var categories = NewsParser.NewsListFromJson(obj.ContentAsString(), _allCategories);
                    handler(new LoadInfo<News[]>(categories));
                }
                else
                {
                    handler(new LoadInfo<News[]>(obj.Error));
                }

            });
        }

		private void CategoryNewsDownloadCompleted(DownloadResponse response)
		{
			// The category comes back as the state object given to StartRequest; any other state
			// is ignored.
			NewsCategory category = response.State as NewsCategory;
			if (category != null)
			{
				lock(categoriesLoadListeners)
				{
					List<Action<LoadInfo<News[]>>> listeners = categoriesLoadListeners[category];
					if (response.Error == null)
					{
                        string json = response.ContentAsString();
                        NewsVault.Instance.SaveCategoryNews(category, response.Content);
                        // Before the categories arrive there is no map, and the stories come without theirs.
                        News[] news = NewsParser.NewsListFromJson(json, _allCategories ?? new Dictionary<int, NewsCategory>());
						// Stored on the category so later reads of News see it without another
						// request.
						category.News = news;
						var info = new LoadInfo<News[]>(news);
						foreach(var item in listeners)
						{
							item(info);
						}

					}
					else
					{
						foreach(var item in listeners)
						{
							item(new LoadInfo<News[]>(response.Error));
						}
					}
					// Removing the entry, after success or failure, lets the next call for this
					// category download again.
					categoriesLoadListeners.Remove(category);
				}
			}
		}

		public void LoadNewsContent(News news, Action<LoadInfo<News>> completionhandler)
		{
			// Locking the story keeps two callers from checking and setting Content at once; the
			// lock is held while the request is started, and the callback takes no lock.
			lock(news)
			{
				// Content is sought in order: in memory, then the vault's cache file, then the
				// network. A null handler is allowed and just fills the content.
				if (news.Content != null)
				{
                    if (completionhandler != null)
                    {
                        completionhandler(new LoadInfo<News>(news));
                    }
					return;
				}

                news.Content = NewsVault.Instance.GetNewsContent(news);

                if (news.Content != null)
                {
                    if (completionhandler != null)
                    {
                        completionhandler(new LoadInfo<News>(news));
                    }
                    return;
				}

				_downman.StartRequest(string.Format("http://newsfeed.example/api/NewsContent/{0}", news.Id), 
                    (response) =>
					{
						if (response.Error != null)
						{
							if (completionhandler != null)
							{
                                completionhandler(new LoadInfo<News>(response.Error));
							}
							return;
						}
						news.Content = response.ContentAsString();
                        NewsVault.Instance.SaveNewsContent(news);
                        // Loaded is set only after a download, not on a memory or cache hit.
                        news.Loaded = true;
						if (completionhandler != null)
						{
                            completionhandler(new LoadInfo<News>(news));
						}

					});
			}
		}

        public void LoadNewsData(int idNews, Action<LoadInfo<News>> completionhandler)
        {
            _downman.StartRequest(string.Format("http://newsfeed.example/api/NewsData/{0}", idNews),
                (response) =>
                {
                    if (response.Error != null)
                    {
                        if (completionhandler != null)
                        {
                            completionhandler(new LoadInfo<News>(response.Error));
                        }
                        return;
                    }
                    try
                    {
                    // The response is deserialized straight into News; a parse failure is caught
                    // and passed to the handler as an error.
                    var news = Newtonsoft.Json.JsonConvert.DeserializeObject<News>(response.ContentAsString());
                    completionhandler(new LoadInfo<News>(news));
                    }
                    catch (Exception e)
                    {
                        completionhandler(new LoadInfo<News>(e));
                    }

                });

        }

        public void LoadNewsAuthors(Action<LoadInfo<Author[]>> completionhandler)
        {
            // This endpoint takes the language as "es" or "pt", unlike the numeric code used
            // elsewhere.
            _downman.StartRequest(string.Format("http://newsfeed.example/api/ListWriters?l={0}", Language() == SpanishLanguage ? "es" : "pt"), 
                (response) =>
                {
                    LoadInfo<Author[]> info = null;
                    if (response.Error == null)
                    {
                        info = new LoadInfo<Author[]> (NewsParser.AuthosListFromJson(response.ContentAsString()));
                    }
                    else
                    {
                        info = new LoadInfo<Author[]> (response.Error);
                    }
                    completionhandler(info);

                });
        }

        public void LoadNewsByAuthor(int idauthor, Action<LoadInfo<News[]>> completionhandler)
        {
            _downman.StartRequest(string.Format("http://newsfeed.example/api/NewsByWriter/{0}", idauthor), 
                (response) =>
                {
                    LoadInfo<News[]> info = null;
                    if (response.Error == null)
                    {
                        // An empty category map is passed rather than _allCategories.
                        info = new LoadInfo<News[]> (NewsParser.NewsListFromJson(response.ContentAsString(), new Dictionary<int, NewsCategory>()));
                    }
                    else
                    {
                        info = new LoadInfo<News[]> (response.Error);
                    }
                    completionhandler(info);

                });
        }





		public void SuggestNews(string name, string email, string phone, string subject, string content, Action<LoadInfo<bool>> completed)
        {
            // Doubled braces are literal braces in string.Format. Each value goes through
            // JsonValue, so a null field becomes an empty JSON string and a quote inside a value
            // cannot end it.
            string json = string.Format("{{\"name\":{0},\"email\":{1},\"phone\":{2},\"subject\":{3},\"content\":{4}}}", JsonValue(name), JsonValue(email), JsonValue(phone), JsonValue(subject), JsonValue(content));
            var jsontosend = System.Text.Encoding.UTF8.GetBytes(json);
            var req = _downman.PostAsync("http://newsfeed.example/api/SuggestNews", jsontosend, "application/json", null, 
                completed);

            // Progress captures the synchronization context current here, so Report runs completed
            // on the calling thread's context, such as a UI thread, or on the thread pool when
            // there is none.
            IProgress<LoadInfo<bool>> progNews = new Progress<LoadInfo<bool>>(completed);

            // Awaits the post away from the caller, then reports true on success or the response
            // error.
            Task.Run(async () =>
            {
                var resp = await req;
                if (completed != null)
                {
                    if (resp.Error==null)
                    {
                        progNews.Report(new LoadInfo<bool>(true));
                    }
                    else
                    {
                        progNews.Report(new LoadInfo<bool>(resp.Error));
                    }
                }
            });

        }

		private static string JsonValue(string value)
		{
			// JsonConvert.ToString returns a quoted, escaped JSON string literal; null is sent as
			// empty text.
			return Newtonsoft.Json.JsonConvert.ToString(value ?? string.Empty);
		}

		public void Reset()
		{
			// Removes the cached category file and the in-memory tree and map; Categories is null
			// until LoadCategories completes again.
			NewsVault.Instance.DeleteSavedCategories();
			_categories = null;
			_allCategories = null;
		}


		/// <summary>
		/// Walks the tree depth-first, adding each category and all its descendants; Dictionary.Add
		/// throws on a repeated Id anywhere in the tree.
		/// </summary>
		private void UpdateDictionary(NewsCategory[] categories)
		{
			foreach(var cat in categories)
			{
				_allCategories.Add(cat.Id, cat);
				if (cat.SubCategories!=null)
				{
					UpdateDictionary(cat.SubCategories);
				}
			}
		}

		private byte Language()
		{
            // For example "es-AR" gives 2, while "pt-BR" or any other language gives 1.
            return Ralnevex.Settings.AppSettings.Language.StartsWith("es") ? SpanishLanguage : PortugueseLanguage;
		}




		/// <summary>
		/// Used for categories read from the cache when the reader is built.
		/// </summary>
		internal class NewsCategoryCached : NewsCategory
		{

			public override News[] News
			{
				get
				{
					// While News is null each read retries the cache file; once parsed, the array
					// is kept. The map is taken from the instance, so stories resolve against the
					// current categories.
					if (base.News == null)
					{
                        string content = NewsVault.Instance.GetCategoryNewsJson(this);
                        if (content != null)
						{
                            base.News = NewsParser.NewsListFromJson(content, NewsReader.Instance._allCategories);
						}
					}
					return base.News;
				}
				set
				{
					base.News = value;
				}
			}


		}

	}
}
