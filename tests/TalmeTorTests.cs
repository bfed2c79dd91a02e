/*
 * Tests the news reader core directly rather than through screens. Phone prepares each run by
 * setting the network, starting a fresh process, setting up a data directory and initialising the
 * bridge. Load wraps each callback-style NewsReader call in a task that the test awaits. The tests
 * cover story and category loading, the JSON posted with a suggestion, liked categories kept in
 * AppSettings under CATEGORIESUSERLIKED, the category tree rebuilt from files on a later start,
 * the binary file of read marks and the read-later store in NewsVault. Passing an earlier data
 * directory back to Phone is how a test simulates the next start.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Ralnevex;
using Ralnevex.IO;
using Ralnevex.Settings;
using TalmeTor.NorviLia;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The news reader core through NewsReader and NewsVault, with the news server of
	/// stubs/NewsFeed and Ralnevex's Android layer on the stand-in phone.
	/// </summary>
	public class TalmeTorTests
	{
		/// <summary>
		/// The network state and a fresh process are set before setup. A null dataDir gets a new
		/// directory, and the returned path lets a later call start again on the same files, as the
		/// cache test does.
		/// </summary>
		static string Phone(string dataDir = null, bool online = true)
		{
			AppDriver.Network(online);
			AppDriver.FreshProcess();
			dataDir = dataDir ?? AppDriver.NewDataDir();
			Android.Host.Phone.Setup(dataDir, false, null);
			RalnevexBridge.InitAll(new Android.App.Application());
			return dataDir;
		}

		/// <summary>
		/// The call receives done.SetResult as its completion handler.
		/// RunContinuationsAsynchronously keeps the awaiting test from running inline on the thread
		/// that invokes the handler. WaitAsync fails with a TimeoutException if no result arrives
		/// within 30 seconds. A handler invoked twice would throw from SetResult.
		/// </summary>
		static Task<LoadInfo<T>> Load<T>(Action<Action<LoadInfo<T>>> call)
		{
			var done = new TaskCompletionSource<LoadInfo<T>>(TaskCreationOptions.RunContinuationsAsynchronously);
			call(done.SetResult);
			return done.Task.WaitAsync(TimeSpan.FromSeconds(30));
		}

		[Fact]
		public async Task LoadNewsDataGivesTheWholeStoryOrTheError()
		{
			Phone();

			var story = await Load<News>(h => NewsReader.Instance.LoadNewsData(1002, h));
			// No story has id 9999, so the handler receives a LoadInfo with Error set.
			var missing = await Load<News>(h => NewsReader.Instance.LoadNewsData(9999, h));

			Assert.Equal("Câmara do Rio aprova plano de mobilidade", story.Data.Title);
			Assert.Equal("http://newsfeed.example/noticias/1002", story.Data.Url);
			Assert.Contains(story.Data.Categories, c => c.Name == "Rio de Janeiro");
			Assert.NotNull(missing.Error);
		}

		[Fact]
		public async Task SuggestNewsPostsEveryFieldAsJson()
		{
			Phone();

			var sent = await Load<bool>(h => NewsReader.Instance.SuggestNews("Ana", "ana@exemplo.br", null, "Pauta", "Obra \"parada\"", h));

			Assert.True(sent.Data);
			// The null phone is posted as an empty string, and the quotes inside the content are
			// escaped as \" in the JSON.
			Assert.Equal("{\"name\":\"Ana\",\"email\":\"ana@exemplo.br\",\"phone\":\"\",\"subject\":\"Pauta\",\"content\":\"Obra \\\"parada\\\"\"}", NewsFeed.NewsFeedServer.Suggestions.Last());
		}

		[Fact]
		public async Task LikedCategoriesComeFromSettingsAgainstTheLoadedTree()
		{
			Phone();
			// CategoriesUserLike stays null until categories are loaded. Id 999 is saved but is
			// not in the loaded tree, so only 21 and 31 become liked.
			AppSettings.SetString("CATEGORIESUSERLIKED", "21;999;31");
			AppSettings.Save();

			Assert.Null(NewsReader.Instance.CategoriesUserLike);
			await Load<NewsCategory[]>(h => NewsReader.Instance.LoadCategories(h));
			Assert.Equal(new[] { 21, 31 }, NewsReader.Instance.CategoriesUserLike.Select(c => c.Id));
			var politics = NewsReader.Instance.Categories[1].SubCategories.First(c => c.Id == 21);
			Assert.True(NewsReader.Instance.HasUserLiked(politics));

			NewsReader.Instance.RemoveCategoryLike(politics);
			Assert.False(NewsReader.Instance.HasUserLiked(politics));
			// Removing 21 rewrites the setting so that only "31" is left.
			Assert.Equal("31", AppSettings.GetString("CATEGORIESUSERLIKED"));

			// A new download drops the favourites held in memory; the saved ones stay.
			await Load<NewsCategory[]>(h => NewsReader.Instance.LoadCategories(h));
			// After the reload, adding 21 appends it after the saved 31, giving "31;21"; removing
			// it after a further reload leaves "31" again.
			NewsReader.Instance.AddCategoryLike(politics);
			Assert.Equal("31;21", AppSettings.GetString("CATEGORIESUSERLIKED"));
			await Load<NewsCategory[]>(h => NewsReader.Instance.LoadCategories(h));
			NewsReader.Instance.RemoveCategoryLike(politics);
			Assert.Equal("31", AppSettings.GetString("CATEGORIESUSERLIKED"));
		}

		[Fact]
		public async Task CategoriesAndTheirStoriesAreCachedForTheNextStart()
		{
			var data = Phone();
			// The twenty stories of category 1 can be loaded before the category tree is.
			var beforeCategories = await Load<News[]>(h => NewsReader.Instance.LoadCategoryNews(new NewsCategory { Id = 1 }, h));
			Assert.Equal(20, beforeCategories.Data.Length);
			var categories = await Load<NewsCategory[]>(h => NewsReader.Instance.LoadCategories(h));
			await Load<News[]>(h => NewsReader.Instance.LoadCategoryNews(categories.Data[0], h));

			// On the offline restart the download fails, but Categories still returns the saved
			// names and the first category's saved stories with their categories; News stays null
			// for a category whose stories were never loaded.
			Phone(data, online: false);
			var cached = NewsReader.Instance.Categories;
			var offline = await Load<NewsCategory[]>(h => NewsReader.Instance.LoadCategories(h));

			Assert.NotNull(offline.Error);
			Assert.Equal(categories.Data.Select(c => c.Name), cached.Select(c => c.Name));
			Assert.Equal(20, cached[0].News.Length);
			Assert.Contains(cached[0].News[0].Categories, c => c.Name == "Tecnologia");
			Assert.Null(cached[1].News);
		}

		[Fact]
		public void TheCachedTreeAttachesChildrenInNameOrderAndDropsOrphans()
		{
			var data = Phone();
			// In this file the children come before their parent, and "Sem pai" has IdParent 42,
			// which matches no category.
			File.WriteAllText(FileManager.GetDocumentFilePath("categories.json"),
				"[{\"IdCategory\":7,\"Name\":\"Vôlei\",\"Level\":1,\"IdParent\":5},{\"IdCategory\":5,\"Name\":\"Esportes\",\"Level\":0,\"IdParent\":null}," +
				"{\"IdCategory\":6,\"Name\":\"Futebol\",\"Level\":1,\"IdParent\":5},{\"IdCategory\":9,\"Name\":\"Sem pai\",\"Level\":1,\"IdParent\":42}]");

			var roots = NewsReader.Instance.Categories;

			// Only Esportes becomes a root; its children are sorted as Futebol then Vôlei, each
			// keeps ParentCategoryId 5, and the entry without a parent is dropped.
			Assert.Equal(5, Assert.Single(roots).Id);
			Assert.Equal(new[] { "Futebol", "Vôlei" }, roots[0].SubCategories.Select(c => c.Name));
			Assert.Equal(5, roots[0].SubCategories[1].ParentCategoryId);
		}

		[Fact]
		public void ReadMarksOlderThanSevenDaysAreDropped()
		{
			Phone();
			var file = FileManager.GetDocumentFilePath("NewsAlreadyRead");
			// Each record follows an int count: an int id, a short year and one byte each for
			// month and day, 8 bytes per record.
			using (var writer = new BinaryWriter(File.Create(file)))
			{
				writer.Write(2);
				foreach (var (id, date) in new[] { (1001, DateTime.Today.AddDays(-8)), (1002, DateTime.Today.AddDays(-1)) })
				{
					writer.Write(id);
					writer.Write((short)date.Year);
					writer.Write((byte)date.Month);
					writer.Write((byte)date.Day);
				}
			}

			// Mark 1001 is eight days old and is dropped, while 1002 is one day old and stays; the
			// file is then rewritten as a 4-byte count plus one 8-byte record, 12 bytes in all.
			Assert.False(NewsVault.Instance.IsNewsRead(new News { Id = 1001 }));
			Assert.True(NewsVault.Instance.IsNewsRead(new News { Id = 1002 }));
			Assert.Equal(12, File.ReadAllBytes(file).Length);
		}

		[Fact]
		public void ReadLaterKeepsEachStoryOnceWithItsNonRootCategories()
		{
			Phone();
			var story = new News
			{
				Id = 1003, Title = "Exportações", Content = "<p>Soja</p>", Date = new DateTime(2026, 12, 11), Url = "http://newsfeed.example/noticias/1003",
				Categories = new[] { new NewsCategory { Id = 1, Name = "Últimas notícias", Level = 0 }, new NewsCategory { Id = 22, Name = "Economia", Level = 1 } }
			};

			// Adding the same story twice stores one copy. That copy keeps its content, is marked
			// Loaded and holds only the Level 1 Economia category, without the Level 0 root.
			NewsVault.Instance.AddUserNews(story);
			NewsVault.Instance.AddUserNews(story);
			var saved = Assert.Single(NewsVault.Instance.GetUserNews());

			Assert.Equal("<p>Soja</p>", saved.Content);
			Assert.True(saved.Loaded);
			Assert.Equal("Economia", Assert.Single(saved.Categories).Name);
			NewsVault.Instance.RemoveUserNews(story);
			Assert.Empty(NewsVault.Instance.GetUserNews());
		}
	}
}
