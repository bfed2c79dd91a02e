/*
 * Drives the app in its tablet layout through text commands and checks the screen text each
 * command returns with Assert.Contains and Assert.DoesNotContain. Each test begins with
 * Start(tablet: true) and then chains Do calls. Navigation carries over from one Do call to the
 * next, so every assertion depends on the commands run before it and the order cannot be changed
 * freely. Several tests call Network(false) near their end to check how a refresh, a search or a
 * theme tap behaves when the server cannot be reached.
 */
using Xunit;
using static Tests.AppDriver;

namespace Tests
{
	/// <summary>
	/// The jobs of the app on a tablet.
	/// </summary>
	public class TabletJobTests
	{
		[Fact]
		public void StartShowsTheGridsAndTheSearchDrawer()
		{
			var screen = Start(tablet: true);

			Assert.Contains("gvFrontPageNews GridView: 1 rows", screen);
			Assert.Contains("[0] imgART=http://newsfeed.example/img/n1001.png 640x360  title=\"Feira de tecnologia reúne startups em São Paulo\"", screen);
			Assert.Contains("title=\"Câmara do Rio aprova plano de mobilidade\"", screen);
			// On the tablet start screen the third-line grid holds 18 rows; the rotation test
			// instead expects gvSecondLineNews with 19 rows in the other orientation.
			Assert.Contains("gvThirdLineNews ExpandableHeightGridView: 18 rows", screen);
			var search = Do("menu action_search");
			Assert.Contains("drawer end (open):", search);
			Assert.Contains("[4] name=\"Tecnologia\"", search);
			// With the network off, a swipe refresh after leaving the search drawer must not leave
			// "(refreshing)" on screen, so a failed refresh has to clear its indicator.
			Network(false);
			Assert.DoesNotContain("(refreshing)", Do("back", "refresh swipeNewsContent"));
		}

		[Fact]
		public void LeftMenuPanelsCategoriesInterestsReadLaterPersonalizeAndAll()
		{
			Start(tablet: true);

			// The categories panel lists five root entries, and entry 1, Brasil, opens its own
			// list of subcategories.
			var categories = Do("menu home", "click llCategories");
			Assert.Contains("categ_lv ListView: 5 rows", categories);
			Assert.Contains("[4] name=\"Vídeos\"", categories);
			Assert.Contains("tvCatgTitle TextView: \"Brasil\"", Do("item categ_lv 1"));
			Assert.Contains("tvCatgTitle TextView: \"Nordeste\"", Do("item lvSubCategories 0"));
			Assert.Contains("tvCatgTitle TextView: \"Bahia\"", Do("item lvSubCategories 1"));
			// Closing and reopening the panel returns to Brasil's subcategory list, where Nordeste
			// shows an unfilled star because it was never made a favourite.
			var reopened = Do("click ivClose", "menu home", "click llCategories", "item categ_lv 1");
			Assert.Contains("[0] favorite=star_unfilled  name=\"Nordeste\"", reopened);
			// The taps go down through Nordeste and then Bahia, and the first entry of Bahia's
			// list opens the Bahia news screen with two stories.
			var leaf = Do("item lvSubCategories 0", "item lvSubCategories 1", "item lvSubCategories 0");
			Assert.Contains("== MainActivity: \"Bahia\"", leaf);
			Assert.Contains("gvThirdLineNews ExpandableHeightGridView: 2 rows", leaf);
			// Each back arrow climbs one level, first to Nordeste, then to Brasil, then to the
			// root list, and categ_ivBack returns to the menu panel that holds llInterests.
			Assert.Contains("tvCatgTitle TextView: \"Nordeste\"", Do("menu home", "click ivBackArrow"));
			Assert.Contains("tvCatgTitle TextView: \"Brasil\"", Do("click ivBackArrow"));
			Assert.Contains("categ_lv", Do("click ivBackArrow"));
			Assert.Contains("llInterests", Do("click categ_ivBack"));

			// On pager page 1 of the personalize grid, entry 0 moves between levels and entry 2 at
			// the inner level toggles Educação, with a toast each time; Educação is added, removed
			// and added again, so it ends as an interest.
			Do("back", "back", "page browse_vpNews 1", "item personalize_gridViewCategories 0");
			Assert.Contains("toast: Educação adicionado aos interesses", Do("item personalize_gridViewCategories 2"));
			Assert.Contains("museu  name=\"Assuntos\"", Do("item personalize_gridViewCategories 0"));
			Do("item personalize_gridViewCategories 0");
			Assert.Contains("toast: Educação removido dos interesses", Do("item personalize_gridViewCategories 2"));
			Do("item personalize_gridViewCategories 2", "item personalize_gridViewCategories 0", "item personalize_gridViewCategories 1", "item personalize_gridViewCategories 1");
			// Deeper taps reach a level listing Salvador, and repeated taps on entry 0 then pass
			// through levels naming Pernambuco and Rio de Janeiro before returning to Assuntos.
			Assert.Contains("name=\"Salvador\"", Do("item personalize_gridViewCategories 1"));
			Assert.Contains("name=\"Pernambuco\"", Do("item personalize_gridViewCategories 0"));
			Assert.Contains("name=\"Rio de Janeiro\"", Do("item personalize_gridViewCategories 0"));
			Assert.Contains("museu  name=\"Assuntos\"", Do("item personalize_gridViewCategories 0"));

			// Educação is filled-starred here because the third toggle above left it added.
			var interests = Do("menu home", "click llInterests");
			Assert.Contains("[0] favorite=star_filled  name=\"Educação\"", interests);
			Assert.Contains("== MainActivity: \"Educação\"", Do("item lvInterests 0"));

			// llAll opens the browse pager on its first page, shown as "page 1 of 5".
			Do("menu home", "click ivBackArrow", "menu home", "click llAll");
			Assert.Contains("browse_vpNews ViewPager: page 1 of 5", Do());

			// Saving the first story for later puts one row in the read-later list and sets the
			// menu counter to 1; a long press followed by the delete popup removes it with a
			// "removido" toast and empties the list.
			Do("item gvThirdLineNews 0", "menu action_read_later", "back");
			var saved = Do("menu home", "click llReadAfter");
			Assert.Contains("readafter_list GridView: 1 rows", saved);
			Assert.Contains("tvNReadAfter TextView: \"1\"", Do("menu home"));
			Assert.Contains("== NewsContentActivity", Do("back", "item readafter_list 0"));
			var removed = Do("back", "longitem readafter_list 0", "popup readafter_delete");
			Assert.Contains("toast: removido", removed);
			Assert.Contains("readafter_list GridView: 0 rows", removed);
		}

		[Fact]
		public void SearchDrawerShowsResultsArticlesNoMatchAndThemes()
		{
			Start(tablet: true);

			// The query "escolas" returns two results, while a query with no match shows "Nenhuma
			// notícia encontrada" in tvThemes; picking theme 1 then lists three Educação stories.
			var results = Do("menu action_search", "search svSearch escolas");
			Assert.Contains("listView_results ListView: 2 rows", results);
			Assert.Contains("Seis escolas novas", Do("item listView_results 0"));
			Assert.Contains("tvThemes TextView: \"Nenhuma notícia encontrada\"", Do("back", "menu action_search", "search svSearch xyzzy"));
			var theme = Do("item lvThemes 1");
			Assert.Contains("textViewTitle TextView: \"Educação\"", theme);
			Assert.Contains("listView_results ListView: 3 rows", theme);
			// Offline, both a search and a theme tap must show the "Sem conexão" toast, keep the
			// five themes listed and clear the "(busy)" indicator.
			Network(false);
			foreach (var failed in new[] { Do("menu action_search", "search svSearch escolas"), Do("item lvThemes 2") })
			{
				Assert.Contains("toast: Sem conexão", failed);
				Assert.Contains("lvThemes ListView: 5 rows", failed);
				Assert.DoesNotContain("(busy)", failed);
			}
		}

		[Fact]
		public void RotationSwapsTheListsAndPagersKeepTheirPage()
		{
			Start(tablet: true);

			// One rotate from the start screen switches to the layout where gvSecondLineNews
			// replaces gvThirdLineNews.
			var portrait = Do("rotate");
			Assert.Contains("gvSecondLineNews ExpandableHeightGridView: 19 rows", portrait);
			Assert.DoesNotContain("gvThirdLineNews", portrait);
			// Pager index 2 is displayed as "page 3 of 5", so the display counts from one; after
			// the rotate the pager stays on Política and gvThirdLineNews comes back.
			Do("menu home", "click llAll", "page browse_vpNews 2");
			var turned = Do("rotate");
			Assert.Contains("browse_vpNews ViewPager: page 3 of 5", turned);
			Assert.Contains("== MainActivity: \"Política\"", turned);
			Assert.Contains("gvThirdLineNews", turned);
			// A subcategory screen opened before the rotate shows its three stories in
			// gvSecondLineNews after it.
			Do("menu home", "click llCategories", "item categ_lv 0", "item lvSubCategories 1");
			Assert.Contains("gvSecondLineNews ExpandableHeightGridView: 3 rows", Do("rotate"));
			// An offline refresh in this rotated layout must also end without the refresh
			// indicator.
			Network(false);
			Assert.DoesNotContain("(refreshing)", Do("refresh swipeNewsContent"));
		}
	}
}
