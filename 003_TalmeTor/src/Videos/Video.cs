/*
 * Holds one video entry from the video service; VideoParser fills it by JSON deserialization.
 */
using System;

namespace TalmeTor.Videos
{
    public class Video
    {
        public int IdVideo { get; set; }

        public string Title { get; set; }

        public string VideoUrl { get; set; }

        public DateTime PublishDate { get; set; }

        public string ImageUrl { get; set; }

        public string Permalink { get; set; }
    
    }

}
