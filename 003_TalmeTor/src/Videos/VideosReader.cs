/*
 * Fetches the video list for the app language and hands it to a callback as a LoadInfo of a Video
 * array. The single instance owns a DownloadManager, and VideoParser turns the response text into
 * Video objects with Json.NET.
 */
using System;
using Ralnevex.Network;
using TalmeTor.NorviLia;

namespace TalmeTor.Videos
{
    public class VideosReader
    {
        private static VideosReader _instance;
        private DownloadManager _downman;


        public static VideosReader Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new VideosReader();
                }
                return _instance;
            }
        }


        private VideosReader()
        {
            _downman = new DownloadManager();
        }

        private string Language()
        {
            // Any language not starting with "es" falls back to "pt".
            return Ralnevex.Settings.AppSettings.Language.StartsWith("es") ? "es" : "pt";
        }

        public void LoadVideos(Action<LoadInfo<Video[]>> handler)
        {
            _downman.StartRequest(string.Format("http://newsfeed.example/api/Videos?l={0}", Language()),
                (obj) =>
                {

                    if (obj.Error == null)
                    {
                        var categories = VideoParser.VideosListFromJson(obj.ContentAsString());
                        handler(new LoadInfo<Video[]> (categories));
                    }
                    else
                    {
                        handler(new LoadInfo<Video[]> (obj.Error));
                    }

                });
        }

    }


    class VideoParser
    {
        public static Video[] VideosListFromJson(string content)
        {

            // Json.NET matches JSON names to Video properties ignoring case and skips names it
            // does not know.
            return Newtonsoft.Json.JsonConvert.DeserializeObject<Video[]>(content);
        }


        public static Video VideoFromJson(string content)
        {
            
            return Newtonsoft.Json.JsonConvert.DeserializeObject<Video>(content);
        }
    
    }
}
