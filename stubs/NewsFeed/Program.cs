// Stands in for the news web API (http://newsfeed.example/api/...), which can't be had here.
// Starts the replacement server: dotnet run --project stubs/NewsFeed -- [--port N] [--data FILE]
// and serves until killed; the app reaches it through http_proxy=http://127.0.0.1:N.
namespace NewsFeed
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = 5080;
            string data = null;
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--port")
                {
                    port = int.Parse(args[++i]);
                }
                else if (args[i] == "--data")
                {
                    data = args[++i];
                }
            }
            NewsFeedServer.Create(port, data).Run();
        }
    }
}
