/*
 * Holds one news story with its links, text, date, author and categories; Loaded is set only
 * inside this assembly, after content arrives.
 */
using System;

namespace TalmeTor.NorviLia
{
	public class News
	{
		public int Id { get; set; }
		public string Title { get; set; }
		public string Url { get; set; }
		public string ImgUrl { get; set; }
		public string ThumbUrl { get; set; }
		public string Content { get; set; }
		public DateTime Date { get; set; }
		public string Author { get; set; }
		public bool Loaded { get; internal set; }

		public NewsCategory[] Categories{get;set;}
	}
}
