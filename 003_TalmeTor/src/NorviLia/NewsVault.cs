/*
 * Stores the reader's data as files: the category list and each category's stories in the
 * documents folder, story content in the cache folder, the read-later list as JSON and the
 * read-story record in a small binary format. NewsReader writes raw downloads here and reads them
 * back at startup or on demand. Each read re-reads its file, except the read-story record, which
 * is loaded into readNews on first use, pruned of entries older than seven days, and rewritten in
 * full on each change.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using Ralnevex.IO;
using Newtonsoft.Json.Linq;
using System.Linq;

namespace TalmeTor.NorviLia
{
    public class NewsVault
    {
        
		/// <summary>
		/// Id to date read, loaded from the file on first use by NewsRead or IsNewsRead; null until
		/// then.
		/// </summary>
		private Dictionary<int, DateTime> readNews;
		private static NewsVault _instance;

        public static NewsVault Instance
        {
            get{
				if (_instance == null)
				{
					_instance = new NewsVault ();
				}
                return _instance;
            }
        }

        private NewsVault()
        {

        }

        #region Categories

        internal string GetCategoriesJson()
        {
            //categories.json
            if (FileManager.FileExists(FileManager.GetDocumentFilePath("categories.json")))
            {
				// Returns null when no file exists, which the reader treats as no cached
				// categories.
				var data = FileManager.ReadFile (FileManager.GetDocumentFilePath ("categories.json"));
				return System.Text.Encoding.UTF8.GetString(data, 0, data.Length);
            }
            return null;
        }

		internal void SaveCategories(byte[] categoriesdata)
		{
			FileManager.WriteFile (FileManager.GetDocumentFilePath ("categories.json"), categoriesdata);
			FileManager.SetNoBackup(FileManager.GetDocumentFilePath ("categories.json"));
		}

		internal void DeleteSavedCategories()
		{
			if (FileManager.FileExists(FileManager.GetDocumentFilePath ("categories.json")))
			{
				FileManager.DeleteFile(FileManager.GetDocumentFilePath ("categories.json"));
			}
		}

        #endregion

        #region CategoryNews	

		internal string GetCategoryNewsJson(NewsCategory category)
        {
            string filepath = FileManager.GetDocumentFilePath("categories/category-" + category.Id);
            if (FileManager.FileExists(filepath))
            {
                var data = FileManager.ReadFile(filepath);
				return System.Text.Encoding.UTF8.GetString(data, 0, data.Length);
            }
            return null;
        }

		internal void SaveCategoryNews(NewsCategory category, byte[] data)
        {
			string file = FileManager.GetDocumentFilePath("categories/category-" + category.Id);
			// Creates the categories folder before the first per-category write. For category 12
			// the file is categories/category-12.
			if (!FileManager.FileExists(Path.GetDirectoryName(file)))
			{
				FileManager.CreateADirectory(Path.GetDirectoryName(file));
			}

			FileManager.WriteFile(FileManager.GetDocumentFilePath("categories/category-" + category.Id), data);
        }

        #endregion

        #region NewsContent

		internal string GetNewsContent(News news)
        {
            // Content lives in the cache folder; when the file is gone, null sends LoadNewsContent
            // to the network.
            string filepath = FileManager.GetCacheFilePath("news-" + news.Id);
            if (FileManager.FileExists(filepath))
            {
                var data = FileManager.ReadFile(filepath);
                return System.Text.Encoding.UTF8.GetString(data, 0, data.Length);
            }
            return null;
        }

		internal void SaveNewsContent(News news)
		{
			byte[] data = System.Text.Encoding.UTF8.GetBytes(news.Content);
			FileManager.WriteFile(FileManager.GetCacheFilePath("news-" + news.Id), data);
		}

        #endregion

        #region User News

        /// <summary>
        /// Re-reads the whole read-later file on each call; an absent file gives an empty array.
        /// </summary>
        public News[] GetUserNews()
        {
            string filepath = FileManager.GetDocumentFilePath("ReadLater.json");
            if (FileManager.FileExists(filepath))
            {
                var data = FileManager.ReadFile(filepath);
                string json = System.Text.Encoding.UTF8.GetString(data, 0, data.Length);
                return JsonToNews(json);
            }
            return new News[0];
        }

        public void AddUserNews(News news)
        {
            var news_ = GetUserNews();
            // Stories are matched by Id; one already saved is left as is and nothing is written.
            if (!news_.Any(p => p.Id == news.Id))
            {
                SaveUserNews(news_.Concat(new[] { news }).ToArray());
            }
        }

        public void RemoveUserNews(News news)
        {
            // Rewrites the file even when no story has the Id.
            SaveUserNews(GetUserNews().Where(p => p.Id != news.Id).ToArray());
        }

        private void SaveUserNews(News[] news)
        {
            StringBuilder json = new StringBuilder();
            json.Append("[");
            // An empty list is written as "[]".
            json.Append(string.Join(",", news.Select(p => NewsToJson(p))));
            json.Append("]");
            var jsonBytes = System.Text.Encoding.UTF8.GetBytes(json.ToString());
            FileManager.WriteFile(FileManager.GetDocumentFilePath("ReadLater.json"), jsonBytes);
        }

        public void NewsRead(News news)
        {
			if (readNews==null)
			{
				InitReadNews();
			}
			// Only the date part of this stamp survives a save, so after a reload it reads as
			// midnight of that day.
			readNews[news.Id] = DateTime.Now;
			SaveReadNews();
        }

        public bool IsNewsRead(News news)
        {
			if (readNews==null)
			{
				InitReadNews();
			}
			return readNews.ContainsKey(news.Id);
        }

        private void InitReadNews()
        {
			readNews = new Dictionary<int, DateTime>();
			// No file means an empty record.
			if (!FileManager.FileExists(FileManager.GetDocumentFilePath("NewsAlreadyRead")))
			{
				return;
			}

			var data = FileManager.ReadFile(FileManager.GetDocumentFilePath("NewsAlreadyRead"));

			bool removeOldRecords = false;
			using(MemoryStream stream = new MemoryStream(data))
			{
				using(BinaryReader reader = new BinaryReader(stream))
				{
					// Layout as written by SaveReadNews: an Int32 count, then per story an Int32
					// Id, an Int16 year, a byte month and a byte day.
					int count = reader.ReadInt32();
					for(int i=0;i<count;i++)
					{
						int id = reader.ReadInt32();
						DateTime date = new DateTime(reader.ReadInt16(), reader.ReadByte(), reader.ReadByte());
						// Keeps entries newer than seven days before now. At 14:00, an entry from
						// six days ago, stored as midnight, is kept, while one from seven days ago
						// falls before the 14:00 cutoff and is dropped.
						if (date > DateTime.Now.AddDays(-7))
						{
							readNews[id] = date;
						}
						else
						{
							removeOldRecords = true;
						}
					}
				}

			}
			// The file is rewritten only when something was dropped, so expired entries are pruned
			// only while loading.
			if (removeOldRecords)
			{
				SaveReadNews();
			}
        }

        private void SaveReadNews()
        {
            // Writes every entry in memory, replacing the file.
            using(MemoryStream stream = new MemoryStream())
            {
                using(BinaryWriter writer = new BinaryWriter(stream))
                {
                    writer.Write(readNews.Count);
                    foreach(var item in readNews)
                    {
                        writer.Write(item.Key);
                        writer.Write((short)item.Value.Year);
                        writer.Write((byte)item.Value.Month);
                        writer.Write((byte)item.Value.Day);
                    }
                }
				// Runs after the writer is disposed, which flushes it; MemoryStream.ToArray still
				// works on the closed stream.
				FileManager.WriteFile(FileManager.GetDocumentFilePath("NewsAlreadyRead"), stream.ToArray());
            }
        }


        /// <summary>
        /// Level-0 categories are not written out.
        /// </summary>
        private string NewsToJson(News news)
        {
            JObject saveNews = new JObject();
            // Keys differ from the property names (IdNews, Thumb) and must match those read in
            // JsonToNews.
            saveNews["IdNews"] = news.Id;
            saveNews["Title"] = news.Title;
            saveNews["Author"] = news.Author;
            saveNews["Content"] = news.Content;
            saveNews["Date"] = news.Date;
            saveNews["ImgUrl"] = news.ImgUrl;
            saveNews["Thumb"] = news.ThumbUrl;
            saveNews["Url"] = news.Url;
            JArray saveCategories = new JArray();
            if (news.Categories != null)
            {
                foreach (var item in news.Categories)
                {
                    if (item.Level != 0)
                    {
                        JObject cate = new JObject();
                        cate["Id"] = item.Id;
                        cate["Name"] = item.Name;
                        saveCategories.Add(cate);
                    }
                }
            }
            saveNews["Categories"] = saveCategories;
            return saveNews.ToString();
        }

        private News[] JsonToNews(string json)
        {
            var jarray = JArray.Parse(json);
            List<News> news = new List<News>();
            for (int i = 0; i < jarray.Count; i++)
            {
                JObject newsjson = (JObject)jarray[i];
                News info = new News();
                info.Id = (int)newsjson["IdNews"];
                info.Title = (string)newsjson["Title"];
                info.Author = (string)newsjson["Author"];
                info.Content = (string)newsjson["Content"];
                info.Date = (DateTime)newsjson["Date"];
                info.ImgUrl = (string)newsjson["ImgUrl"];
                info.ThumbUrl = (string)newsjson["Thumb"];
                info.Url = (string)newsjson["Url"];
                info.Loaded = true;
                JArray aCategories = (JArray)newsjson["Categories"];
                info.Categories = new NewsCategory[aCategories.Count];
                for (int j = 0; j < aCategories.Count; j++)
                {
                    JObject categorysaved = (JObject)aCategories[j];
                    NewsCategory cat = new NewsCategory();
                    cat.Id = (int)categorysaved["Id"];
                    cat.Name = (string)categorysaved["Name"];
                    // Only non-zero levels were saved and the real level is not, so each restored
                    // category gets level 1; these are new objects, not the reader's, so compare
                    // them by Id.
                    cat.Level = 1;
                    info.Categories[j] = cat;
                }
                news.Add(info);
            }
            return news.ToArray();
        }
        #endregion


    }
}
