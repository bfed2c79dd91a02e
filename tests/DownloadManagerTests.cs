/*
 * Runs DownloadManager against a LoopbackServer started inside each test, whose handler scripts
 * one HTTP response. The tests check body decoding, progress reports and cancellation from the
 * progress handler, POST bodies and content types. They also check how an error surfaces: as
 * Status and Error on a DownloadResponse, as a DownloadException thrown by StringAsync, and
 * through the callback that StartRequest calls.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Ralnevex.Network;
using Xunit;

namespace Tests
{
	public class DownloadManagerTests
	{
		/// <summary>
		/// Sets the status, then writes the body as UTF-8. LoopbackServer closes the response once
		/// this task ends, so nothing here closes it.
		/// </summary>
		static async Task Send(HttpListenerContext context, string body, int status = 200)
		{
			var data = Encoding.UTF8.GetBytes(body);
			context.Response.StatusCode = status;
			await context.Response.OutputStream.WriteAsync(data, 0, data.Length);
		}

		[Fact]
		public async Task StringAsyncReturnsTheBodyAsUtf8()
		{
			// The í checks that the body is decoded as UTF-8. Echoing the path checks that the
			// relative part of the URL reaches the server.
			using var server = new LoopbackServer(c => Send(c, "notícia " + c.Request.Url.AbsolutePath));

			Assert.Equal("notícia /a/b", await new DownloadManager().StringAsync(server.Url + "a/b"));
		}

		[Fact]
		public async Task ProgressIsReportedAndTheHandlerCancelsTheRestOfTheBody()
		{
			var handlerRan = new SemaphoreSlim(0);
			using var server = new LoopbackServer(async c =>
			{
				// Announces 30000 bytes but sends only the first 1500. It then waits until the
				// progress handler has run, or 5 seconds, before sending the other 19 chunks (20 ×
				// 1500 = 30000).
				c.Response.ContentLength64 = 30000;
				await c.Response.OutputStream.WriteAsync(new byte[1500], 0, 1500);
				await c.Response.OutputStream.FlushAsync();
				await handlerRan.WaitAsync(5000);
				for (int i = 0; i < 19; i++)
					await c.Response.OutputStream.WriteAsync(new byte[1500], 0, 1500);
			});
			int reports = 0, size = 0;

			var response = await new DownloadManager().RequestAsync(server.Url, p =>
			{
				// Only the first report acts. It records the total size, which comes from the
				// announced length, and asks to cancel, so the content must stop short of 30000
				// bytes.
				if (Interlocked.Increment(ref reports) == 1)
				{
					size = p.TotalSize;
					p.ShouldCancelDownload = true;
					handlerRan.Release();
				}
			});

			Assert.True(response.Canceled);
			Assert.Equal(30000, size);
			Assert.True(response.Content.Length < 30000);
		}

		[Fact]
		public async Task AFinishedDownloadWithProgressIsNotCanceled()
		{
			using var server = new LoopbackServer(c => Send(c, new string('x', 4000)));
			DownloadProgress last = null;

			// The handler never sets ShouldCancelDownload, so the response must stay uncanceled
			// and hold all 4000 bytes.
			var response = await new DownloadManager().RequestAsync(server.Url, p => last = p);

			Assert.False(response.Canceled);
			Assert.Equal(4000, response.Content.Length);
		}

		[Fact]
		public async Task PostSendsTheBodyAndContentType()
		{
			string received = null;
			using var server = new LoopbackServer(async c =>
			{
				received = c.Request.HttpMethod + " " + c.Request.ContentType + " " + new StreamReader(c.Request.InputStream).ReadToEnd();
				await Send(c, "ok");
			});

			var response = await new DownloadManager().PostAsync(server.Url, Encoding.UTF8.GetBytes("{\"a\":1}"), "application/json");

			Assert.Equal("POST application/json {\"a\":1}", received);
			Assert.Equal("ok", response.ContentAsString());
		}

		[Fact]
		public async Task AnHttpErrorSetsStatusAndStringAsyncThrowsAndABrokenBodyReachesTheHandler()
		{
			using var server = new LoopbackServer(c => Send(c, "no such page", 404));
			var manager = new DownloadManager();

			var response = await manager.RequestAsync(server.Url);
			// The same 404 comes back from RequestAsync as a response with Status set and a
			// WebException in Error. StringAsync instead throws a DownloadException whose message
			// holds the code.
			var ex = await Assert.ThrowsAsync<DownloadException>(() => manager.StringAsync(server.Url));

			Assert.Equal(HttpStatusCode.NotFound, response.Status);
			Assert.IsType<WebException>(response.Error);
			Assert.Contains("404", ex.Message);

			using var broken = new LoopbackServer(async c =>
			{
				// Aborting after 1500 of 30000 announced bytes breaks the connection mid-body.
				// StartRequest must still call its handler, with an IOException as Error, within
				// 30 seconds.
				c.Response.ContentLength64 = 30000;
				await c.Response.OutputStream.WriteAsync(new byte[1500], 0, 1500);
				c.Response.Abort();
			});
			var handled = new TaskCompletionSource<DownloadResponse>();
			manager.StartRequest(broken.Url, handled.SetResult);
			Assert.IsAssignableFrom<IOException>((await handled.Task.WaitAsync(TimeSpan.FromSeconds(30))).Error);
		}
	}
}
