// Stands in for the news web API (http://newsfeed.example/api/...), which can't be had here.
// Every answer is computed from data.json: categories, a category's or writer's articles, search
// matches, article HTML and data, videos, kept suggestions, and a placeholder PNG for the images.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Text.Unicode;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace NewsFeed
{
    public class NewsFeedServer
    {
        private static readonly List<string> kept = new List<string>();

        private static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions
        {
            Encoder = JavaScriptEncoder.Create(UnicodeRanges.All)
        };

        /// <summary>
        /// The bodies of the suggestions posted to /api/SuggestNews, oldest first.
        /// </summary>
        public static IReadOnlyList<string> Suggestions
        {
            get
            {
                lock (kept)
                {
                    return kept.ToArray();
                }
            }
        }

        /// <summary>
        /// Builds (does not run) the server on http://127.0.0.1:{port}; port 0 picks a free one.
        /// </summary>
        public static WebApplication Create(int port, string dataFile = null)
        {
            var data = JsonSerializer.Deserialize<Dictionary<string, Language>>(File.ReadAllText(dataFile ?? Path.Combine(AppContext.BaseDirectory, "data.json")));
            byte[] png = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "placeholder.png"));

            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
            builder.WebHost.UseUrls(string.Format("http://127.0.0.1:{0}", port));
            builder.Configuration["AllowedHosts"] = "*";
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            var app = builder.Build();

            // l is 1 or pt for Portuguese, 2 or es for Spanish.
            Func<string, Language> lang = (l) => l == "1" || l == "pt" ? data["pt"] : l == "2" || l == "es" ? data["es"] : null;
            var allNews = data.Values.SelectMany(p => p.News);

            app.MapGet("/api/categories", (string l) =>
            {
                var lg = lang(l);
                if (lg == null) return Results.BadRequest();
                return Results.Json(lg.Categories.Select(c => new { c.IdCategory, c.Name, Level = lg.Level(c), c.IdParent }), jsonOptions);
            });

            app.MapGet("/api/NewsByCategory", (string l, int idcategory) =>
            {
                var lg = lang(l);
                if (lg == null) return Results.BadRequest();
                var ids = new HashSet<int> { idcategory };
                // Adds children until no category is added, so every descendant counts.
                int before;
                do
                {
                    before = ids.Count;
                    ids.UnionWith(lg.Categories.Where(c => c.IdParent.HasValue && ids.Contains(c.IdParent.Value)).Select(c => c.IdCategory).ToArray());
                }
                while (ids.Count != before);
                return List(lg.News.Where(n => n.Categories.Any(ids.Contains)));
            });

            app.MapGet("/api/querynews", (string l, string query) =>
            {
                var lg = lang(l);
                if (lg == null) return Results.BadRequest();
                query = query ?? string.Empty;
                return List(lg.News.Where(n => n.Title.Contains(query, StringComparison.OrdinalIgnoreCase)
                    || Regex.Replace(n.Html, "<[^>]*>", " ").Contains(query, StringComparison.OrdinalIgnoreCase)));
            });

            app.MapGet("/api/NewsContent/{id:int}", (int id) =>
            {
                var news = allNews.FirstOrDefault(n => n.IdNews == id);
                return news == null ? Results.NotFound() : Results.Content(news.Html, "text/html", Encoding.UTF8);
            });

            app.MapGet("/api/NewsData/{id:int}", (int id) =>
            {
                var lg = data.Values.FirstOrDefault(p => p.News.Any(n => n.IdNews == id));
                if (lg == null) return Results.NotFound();
                var news = lg.News.First(n => n.IdNews == id);
                return Results.Json(new
                {
                    Id = news.IdNews,
                    news.Title,
                    news.Url,
                    ImgUrl = news.ImageUrl,
                    news.ThumbUrl,
                    Date = news.PublishDate,
                    news.Author,
                    Categories = lg.Categories.Where(c => news.Categories.Contains(c.IdCategory))
                        .Select(c => new { Id = c.IdCategory, c.Name, Level = lg.Level(c), ParentCategoryId = c.IdParent ?? 0 })
                }, jsonOptions);
            });

            app.MapGet("/api/ListWriters", (string l) =>
            {
                var lg = lang(l);
                return lg == null ? Results.BadRequest() : Results.Json(lg.Writers, jsonOptions);
            });

            app.MapGet("/api/NewsByWriter/{id:int}", (int id) => List(allNews.Where(n => n.IdAuthor == id)));

            app.MapGet("/api/Videos", (string l) =>
            {
                var lg = lang(l);
                return lg == null ? Results.BadRequest() : Results.Json(lg.Videos, jsonOptions);
            });

            app.MapPost("/api/SuggestNews", async (HttpRequest request) =>
            {
                string body = await new StreamReader(request.Body, Encoding.UTF8).ReadToEndAsync();
                try
                {
                    using (var doc = JsonDocument.Parse(body))
                    {
                        var root = doc.RootElement;
                        JsonElement field;
                        if (root.ValueKind != JsonValueKind.Object || new[] { "name", "email", "phone", "subject", "content" }
                            .Any(p => !root.TryGetProperty(p, out field) || field.ValueKind != JsonValueKind.String))
                        {
                            return Results.BadRequest();
                        }
                    }
                }
                catch (JsonException)
                {
                    return Results.BadRequest();
                }
                lock (kept)
                {
                    kept.Add(body);
                }
                return Results.Ok();
            });

            app.MapGet("/img/{file}", (string file) => Results.Bytes(png, "image/png"));

            return app;
        }

        /// <summary>
        /// Articles newest first, in the list shape the app's NewsParser reads.
        /// </summary>
        private static IResult List(IEnumerable<Article> news)
        {
            return Results.Json(news.OrderByDescending(n => DateTime.Parse(n.PublishDate, CultureInfo.InvariantCulture))
                .Select(n => new { n.IdNews, n.Title, n.Author, n.ImageUrl, n.ThumbUrl, n.PublishDate, n.Url, n.Categories }), jsonOptions);
        }

        private class Language
        {
            public List<Category> Categories { get; set; }
            public List<Writer> Writers { get; set; }
            public List<Video> Videos { get; set; }
            public List<Article> News { get; set; }

            /// <summary>
            /// Roots are Level 0; each step down to a child adds one.
            /// </summary>
            public int Level(Category category)
            {
                int level = 0;
                while (category.IdParent.HasValue)
                {
                    category = Categories.First(c => c.IdCategory == category.IdParent.Value);
                    level++;
                }
                return level;
            }
        }

        private class Category
        {
            public int IdCategory { get; set; }
            public string Name { get; set; }
            public int? IdParent { get; set; }
        }

        private class Writer
        {
            public int IdAuthor { get; set; }
            public string Name { get; set; }
            public string ThumbUrl { get; set; }
            public string Description { get; set; }
        }

        private class Video
        {
            public int IdVideo { get; set; }
            public string Title { get; set; }
            public string VideoUrl { get; set; }
            public string PublishDate { get; set; }
            public string ImageUrl { get; set; }
            public string Permalink { get; set; }
        }

        private class Article
        {
            public int IdNews { get; set; }
            public string Title { get; set; }
            public string Author { get; set; }
            public int? IdAuthor { get; set; }
            public string ImageUrl { get; set; }
            public string ThumbUrl { get; set; }
            public string PublishDate { get; set; }
            public string Url { get; set; }
            public int[] Categories { get; set; }
            public string Html { get; set; }
        }
    }
}
