/*
 * Drives the whole app through AppDriver. Each test calls Start, which points the network at the
 * news server and resets static state. It then sends touch commands through Do and checks the
 * rendered screen text, plus a few shared objects such as NewsVault and InterestManager. The
 * expected titles, category names and story ids are those served by the news server that AppDriver
 * starts in this process, so the assertions depend on its data. Tests share static state, so they
 * rely on AppDriver turning off parallel test runs and on each Start resetting that state.
 */
using System.IO;
using Android.Host;
using TalmeTor.Droid;
using TalmeTor.NorviLia;
using Xunit;
using static Tests.AppDriver;

namespace Tests
{
	/// <summary>
	/// The jobs of the app on a phone, each as its user does it.
	/// </summary>
	public class PhoneJobTests
	{
		[Fact]
		public void StartShowsTheIntroThenTheFirstCategorysStoriesAndSubscribesTheLanguageTopic()
		{
			// A default Start uses a new data folder, so there are no interests yet and the pager
			// has two pages.
			var screen = Start();

			Assert.True(MainActivity.InitShowed);
			Assert.Contains("browse_vpNews ViewPager: page 1 of 2", screen);
			Assert.Contains("[0] art=http://newsfeed.example/img/n1001.png 640x360  title=\"Feira de tecnologia reúne startups em São Paulo\"  category=\"São Paulo\"  date=\"12 de dezembro de 2026\"", screen);
			Assert.Contains("[1] art=http://newsfeed.example/img/n1002.png", screen);
			// The screen lists the subscribed push topics, and a first start already has the
			// language topic.
			Assert.Contains("push topics: LanguagePT", screen);
			// The side menu opens from the home button; later tests click its read-later entry.
			Assert.Contains("leftmenu_llreadafter", Do("menu home"));
		}

		[Fact]
		public void HomePagerHasAPagePerInterestAndSwipingSetsTheTitle()
		{
			Start();

			// Page 1 is the interests page, which asks the user to add interests while there are
			// none.
			Assert.Contains("\"Adicione interesses\"", Do("page browse_vpNews 1"));
			// Two taps on the grid end with Economia added, as the toast confirms.
			var added = Do("item personalize_gridViewCategories 0", "item personalize_gridViewCategories 1");
			Assert.Contains("toast: Economia adicionado aos interesses", added);
			// After the add, the pager has three pages, and the title follows the page shown.
			var rebuilt = Do("page browse_vpNews 0");
			Assert.Contains("== MainActivity: \"Economia\"", rebuilt);
			Assert.Contains("page 2 of 3", rebuilt);
			Assert.Contains("\"Mais interesses\"", Do("page browse_vpNews 2"));
			Assert.Contains("\"Destaques\"", Do("page browse_vpNews 0"));
			// Each further tap on the last page's grid changes which category names it lists, and
			// the names are checked after each step.
			Do("page browse_vpNews 2", "item personalize_gridViewCategories 1", "item personalize_gridViewCategories 1");
			Assert.Contains("name=\"Salvador\"", Do("item personalize_gridViewCategories 1"));
			Assert.Contains("name=\"Pernambuco\"", Do("item personalize_gridViewCategories 0"));
			Assert.Contains("name=\"Rio de Janeiro\"", Do("item personalize_gridViewCategories 0"));
		}

		[Fact]
		public void AStoryOpensWithItsYouTubeLinkEmbeddedIsMarkedReadAndOpensAgainFromTheCache()
		{
			Start();

			var article = Do("item newslist_lvnews 0");
			Assert.Contains("== NewsContentActivity", article);
			Assert.Contains("wv_news WebView: Feira de tecnologia reúne startups em São Paulo", article);
			Assert.Contains("[frame https://www.youtube.com/embed/Xy12AbC3dE4?", article);
			// Splitting on the frame marker gives one more piece than there are markers, so this
			// asserts exactly two embedded frames.
			Assert.Equal(2, article.Split("[frame ").Length - 1);
			// Opening the story marks story 1001 read in the NewsVault instance that the app uses.
			Assert.True(NewsVault.Instance.IsNewsRead(new News { Id = 1001 }));
			Do("back");
			// With the network off, reopening the story can only be served from the cache, yet its
			// body text still shows.
			Network(false);
			Assert.Contains("Mais de duzentas empresas", Do("item newslist_lvnews 0"));
		}

		[Fact]
		public void ArticleActionsReadLaterShareCategoriesLinksAndBack()
		{
			Start();
			Do("item newslist_lvnews 1");

			// A second read-later on the same story gives the already-listed toast instead of
			// saving it twice.
			Assert.Contains("toast: Notícia guardada para ler depois", Do("menu action_read_later"));
			Assert.Contains("toast: Esta notícia já está na lista de ler depois", Do("menu action_read_later"));
			Assert.Contains("share sheet (text/plain): http://newsfeed.example/noticias/1002", Do("menu action_share"));
			Assert.Contains("[1] favorite=star_unfilled  name=\"Política\"", Do("menu action_switch_category"));
			// Tapping Política in the category switcher adds it to the interests, and the row
			// turns to the like icon. InterestManager then holds category id 21.
			var liked = Do("item lv_category 1");
			Assert.Contains("toast: Política adicionado aos interesses", liked);
			Assert.Contains("imageview_like=like_icon  name=\"Política\"", liked);
			Assert.Contains(InterestManager.Instance.UserInterests, c => c.Id == 21);
			// A second tap on the same row removes it again, leaving no interests at all.
			Assert.Contains("toast: Política removido dos interesses", Do("item lv_category 1"));
			Assert.Empty(InterestManager.Instance.UserInterests);
			// A link tapped in the article opens in the same WebView, and back returns to the
			// article instead of leaving the activity.
			Assert.Contains("wv_news WebView: <http://newsfeed.example/pages/sobre.html>", Do("link http://newsfeed.example/pages/sobre.html"));
			Assert.Contains("wv_news WebView: Câmara do Rio aprova plano de mobilidade", Do("back"));
			var home = Do("back", "menu home");
			Assert.Contains("browse_vpNews ViewPager", home);
			// The side menu's read-later counter shows the one saved story.
			Assert.Contains("leftmenu_tvreadafternumber TextView: \"1\"", home);
		}

		[Fact]
		public void ReadLaterListOpensRemovesAndToggles()
		{
			Start();
			// Saves list stories 1 and 2 to read later, returning to the list after each one.
			Do("item newslist_lvnews 1", "menu action_read_later", "back", "item newslist_lvnews 2", "menu action_read_later", "back");

			var list = Do("menu home", "click leftmenu_llreadafter");
			// Row 1 holds the story saved second, so the list keeps the order of saving.
			Assert.Contains("[1] art=http://newsfeed.example/img/n1003.png 160x90  title=\"Exportações para as Américas crescem no trimestre\"", list);
			Assert.Contains("Câmara do Rio aprova", Do("item readafterlist_lvcontainer 0"));
			// A long press on a row opens the popup that offers removal.
			Assert.Contains("popup: popup_remove_readafter \"Remover de ler depois\"", Do("back", "longitem readafterlist_lvcontainer 0"));
			// After removal one row is left, and the counter in the side menu follows at once.
			var removed = Do("popup popup_remove_readafter", "menu home");
			Assert.Contains("toast: Notícia removida de ler depois", removed);
			Assert.Contains("readafterlist_lvcontainer ListView: 1 rows", removed);
			Assert.Contains("leftmenu_tvreadafternumber TextView: \"1\"", removed);
			// EDITAR puts the list into editing: the menu item becomes CONCLUÍDO and the rows show
			// fbtn=x. CONCLUÍDO switches back.
			var editing = Do("back", "menu home", "click leftmenu_llreadafter", "menu EDITAR");
			Assert.Contains("menu: 1 \"CONCLUÍDO\"", editing);
			Assert.Contains("fbtn=x", editing);
			Assert.Contains("menu: 1 \"EDITAR\"", Do("menu CONCLUÍDO"));
		}

		[Fact]
		public void CategoriesGoDownToALeafsStoriesAndBackClimbs()
		{
			Start();

			// The root category list has five rows, with Brasil at 1 and Vídeos at 4.
			var categories = Do("menu home", "click leftmenu_llcategory");
			Assert.Contains("[1] name=\"Brasil\"", categories);
			Assert.Contains("[4] name=\"Vídeos\"", categories);
			Assert.Contains("[2] favorite=star_unfilled  name=\"São Paulo\"", Do("item detailedcategory_lvcategorylist 1"));
			// Inside a region, row 0 opens the region's own stories ahead of its children.
			var deeper = Do("item subcategory_lvsubcategories 0");
			Assert.Contains("[0] name=\"Ver notícias de Nordeste\"", deeper);
			Assert.Contains("[1] favorite=star_unfilled  name=\"Bahia\"", deeper);
			Assert.Contains("[1] favorite=star_unfilled  name=\"Salvador\"", Do("item subcategory_lvsubcategories 1"));
			// A category without children opens its stories in MainActivity, titled with its name.
			var leaf = Do("item subcategory_lvsubcategories 1");
			Assert.Contains("== MainActivity: \"Salvador\"", leaf);
			Assert.Contains("title=\"Salvador amplia a vacinação nos postos\"", leaf);
			// A fresh Start repeats the walk down, so the back presses below can check the way up.
			Start();
			Do("menu home", "click leftmenu_llcategory", "item detailedcategory_lvcategorylist 1", "item subcategory_lvsubcategories 0", "item subcategory_lvsubcategories 1");
			Assert.Contains("[2] favorite=star_unfilled  name=\"Pernambuco\"", Do("back"));
			Assert.Contains("[0] favorite=star_unfilled  name=\"Nordeste\"", Do("back"));
			// Back presses retrace the walk, ending at the five-row root list and then home.
			Assert.Contains("detailedcategory_lvcategorylist ListView: 5 rows", Do("back"));
			Assert.Contains("browse_vpNews", Do("back"));
		}

		[Fact]
		public void MyInterestsOpenAnInterestsStoriesAndTheLastRowOpensCategories()
		{
			Start();
			// Adds Economia as an interest, so My Interests has one interest row followed by the
			// search row.
			Do("page browse_vpNews 1", "item personalize_gridViewCategories 0", "item personalize_gridViewCategories 1");

			var list = Do("menu home", "click leftmenu_llinterest");
			Assert.Contains("[0] favorite=star_filled  name=\"Economia\"", list);
			// The final row, marked with lupa, opens the category list instead of stories.
			Assert.Contains("[1] favorite=lupa  name=\"Procurar mais interesses\"", list);
			Assert.Contains("title=\"Porto de Suape bate recorde de cargas\"", Do("item myinterestlist_lvcontainer 0"));
			Assert.Contains("detailedcategory_lvcategorylist", Do("menu home", "click leftmenu_llinterest", "item myinterestlist_lvcontainer 1"));
		}

		[Fact]
		public void ExplorePagesTheSecondRootsSubcategories()
		{
			Start();

			// Explore shows one pager page per category, five in all, with the title following the
			// page shown.
			var first = Do("menu home", "click leftmenu_llall");
			Assert.Contains("== MainActivity: \"Economia\"", first);
			Assert.Contains("browse_vpNews ViewPager: page 1 of 5", first);
			var third = Do("page browse_vpNews 2");
			Assert.Contains("== MainActivity: \"Política\"", third);
			Assert.Contains("title=\"Assembleia da Bahia vota o orçamento de 2027\"", third);
		}

		[Fact]
		public void SearchByTextByThemeAndWithNoMatch()
		{
			Start();

			// Before any typing, the search screen lists themes, with Tecnologia at row 4.
			Assert.Contains("[4] name=\"Tecnologia\"", Do("menu action_search"));
			// A text search with matches opens SearchResultActivity; escolas matches two stories.
			var results = Do("search sv_search escolas");
			Assert.Contains("== SearchResultActivity", results);
			Assert.Contains("lv_searchresults ListView: 2 rows", results);
			Assert.Contains("Seis escolas novas", Do("item lv_searchresults 0"));
			// With no match the app stays on SearchActivity, and the themes caption shows the
			// no-result message.
			var none = Do("back", "search searchView xyzzy");
			Assert.Contains("== SearchActivity", none);
			Assert.Contains("tv_search_themes TextView: \"Nenhum resultado para a sua busca\"", none);
			// A theme row opens the results for that theme, titled with its name.
			var theme = Do("item lv_search_themes 0");
			Assert.Contains("== SearchResultActivity: \"Economia\"", theme);
			Assert.Contains("lv_searchresults ListView: 3 rows", theme);
			// The & must not split the query, so exactly one matching story comes back.
			var ampersand = Do("search searchView P&D");
			Assert.Contains("lv_searchresults ListView: 1 rows", ampersand);
			Assert.Contains("Europa aprova lei de P&D", ampersand);
		}

		[Fact]
		public void ColumnsOpenAWritersStoriesAndAStory()
		{
			Start();

			// Each column row shows its writer's picture at 640x360 and the writer's name.
			Assert.Contains("[0] ivColumn=http://newsfeed.example/img/w301.png 640x360  tvColumnName=\"Helena Duarte\"", Do("menu home", "click leftmenu_llcolumns"));
			var stories = Do("item listViewColumns 0");
			Assert.Contains("== MainActivity: \"Helena Duarte\"", stories);
			// Choosing a writer lists that writer's three stories in MainActivity.
			Assert.Contains("newslist_lvnews ListView: 3 rows", stories);
			Assert.Contains("Soja, carne e aviões", Do("item newslist_lvnews 0"));
		}

		[Fact]
		public void AVideoPlaysItsUrl()
		{
			Start();

			// Row 1 of the video list is opened; its watch URL loads in wvVideo.
			Assert.Contains("tvTitle=\"Bastidores da feira de tecnologia\"", Do("menu home", "click leftmenu_llvideo"));
			var video = Do("item listViewNews 1");
			Assert.Contains("== VideoActivity: \"Bastidores da feira de tecnologia\"", video);
			Assert.Contains("wvVideo WebView: <https://www.youtube.com/watch?v=Xy12AbC3dE4>", video);
		}

		[Fact]
		public void ConfigurationSwitchesNotificationsAndTheLanguage()
		{
			Start();

			// Turning notifications off empties the topic list. The appended newline lets the
			// check require nothing after the colon.
			Assert.Contains("push topics: \n", Do("menu home", "click leftmenu_llconfig", "check switchNotificacoes") + "\n");
			// The switch is stored as the RECEIVENOTIFICATION setting.
			Assert.False(Ralnevex.Settings.AppSettings.GetBool("RECEIVENOTIFICATION"));
			Assert.Contains("push topics: LanguagePT", Do("check switchNotificacoes"));
			// Choosing Spanish swaps the language topic. The screens after it show Spanish
			// stories, dates, categories and writers.
			Assert.Contains("push topics: LanguageES", Do("check radioButtonLanguageES"));
			var spanish = Do("menu home", "click leftmenu_llmynews");
			Assert.Contains("title=\"Feria de tecnología reúne a startups en Madrid\"", spanish);
			Assert.Contains("date=\"12 de diciembre de 2026\"", spanish);
			Assert.Contains("[1] name=\"España\"", Do("menu home", "click leftmenu_llcategory"));
			Assert.Contains("tvColumnName=\"Lucía Fernández\"", Do("menu home", "click leftmenu_llcolumns"));
			// Turning notifications off and then going back to Portuguese must still leave no
			// topic subscribed.
			Assert.Contains("push topics: \n", Do("menu home", "click leftmenu_llconfig", "check switchNotificacoes", "check radioButtonLanguagePT") + "\n");
		}

		[Fact]
		public void AboutShowsItsText()
		{
			Start();

			Assert.Contains("about_tvabout TextView: \"TalmeTor: as notícias", Do("menu home", "click leftmenu_llabout"));
		}

		[Fact]
		public void ATappedNotificationOpensItsStory()
		{
			Start();

			// The notify command passes newsid 1005 as a tapped notification would, and the app
			// opens that story directly.
			Assert.Contains("Os postos de saúde da capital baiana", Do("notify newsid=1005"));
		}

		[Fact]
		public void PushMessagesAndTheFirstTokenReachTheAppsServices()
		{
			// The first start logs that the new token went to MyFirebaseIIDService.
			Assert.Contains("log: I/FirebaseInstanceId: new token sent to MyFirebaseIIDService", Start());

			// A push message is logged with its sender, the subscribed language topic, and its
			// body.
			var pushed = Do("push Última hora");
			Assert.Contains("log: D/FBMS: From: /topics/LanguagePT", pushed);
			Assert.Contains("log: D/FBMS: Notification Message Body: Última hora", pushed);
		}

		[Fact]
		public void WithoutNetworkTheAppSaysSoAndBackLeaves()
		{
			// Offline start: the proxy points at a closed port, so every request fails.
			var screen = Start(online: false);

			Assert.Contains("toast: Sem conexão. Verifique a internet e tente novamente.", screen);
			Assert.True(MainActivity.NoNetwork);
			Assert.Contains("toast: Sem conexão", Do("menu home", "click leftmenu_llcategory"));
			// Read later needs no network, so it still opens offline.
			Assert.Contains("readafterlist_lvcontainer", Do("click leftmenu_llreadafter"));
			// Back from the first screen closes the app.
			Assert.Contains("(the app is closed)", Do("back"));
		}

		[Fact]
		public void ASecondStartKeepsInterestsReadLaterAndReadMarksAndSubscribesOnce()
		{
			var data = NewDataDir();
			// Both Starts share one data folder, so only static state is reset between them, as on
			// a process restart.
			Start(dataDir: data);
			// Opens list story 3 (id 1004), saves it for later and likes its category.
			// Notifications are then turned off.
			Do("item newslist_lvnews 3", "menu action_read_later", "menu action_switch_category", "item lv_category 1", "back");
			Do("menu home", "click leftmenu_llconfig", "check switchNotificacoes");

			var again = Start(dataDir: data);
			// The liked category adds a pager page, and with notifications off no topic is
			// subscribed again.
			Assert.Contains("browse_vpNews ViewPager: page 1 of 3", again);
			Assert.Contains("push topics: \n", again + "\n");
			Assert.True(NewsVault.Instance.IsNewsRead(new News { Id = 1004 }));
			Assert.Contains("leftmenu_tvreadafternumber TextView: \"1\"", Do("menu home"));
			// Page 1 is the liked category, Futebol.
			Assert.Contains("\"Futebol\"", Do("page browse_vpNews 1"));
		}
	}
}
