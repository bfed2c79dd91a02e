/*
 * Gives each test its own HTTP endpoint on 127.0.0.1. The constructor finds a free port, starts an
 * HttpListener on it, and serves each request on its own task, closing the response after the
 * handler's task ends.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace Tests
{
	/// <summary>
	/// An HTTP server on a free loopback port; each request goes to the test's handler.
	/// </summary>
	sealed class LoopbackServer : IDisposable
	{
		readonly HttpListener _listener = new HttpListener();

		public string Url { get; }

		public LoopbackServer(Func<HttpListenerContext, Task> handler)
		{
			// Binding to port 0 lets the system pick a free port, which is released again for
			// HttpListener to take.
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
			probe.Stop();
			_listener.Prefixes.Add(Url);
			_listener.Start();
			Task.Run(async () =>
			{
				while (_listener.IsListening)
				{
					var context = await _listener.GetContextAsync();
					_ = Task.Run(async () =>
					{
						await handler(context);
						context.Response.Close();
					});
				}
			});
		}

		public void Dispose()
		{
			_listener.Close();
		}
	}
}
