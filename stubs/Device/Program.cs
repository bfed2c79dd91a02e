// The phone: `Device [--tablet] [--data DIR]` starts the app, prints its screen, then reads one
// touch a line from standard input and prints the screen after each.
using System;
using System.IO;
using Android.Host;

namespace Device
{
	static class Program
	{
		static int Main(string[] args)
		{
			bool tablet = Array.IndexOf(args, "--tablet") >= 0;
			int data = Array.IndexOf(args, "--data");
			var dir = data >= 0 ? args[data + 1] : Path.Combine(Path.GetTempPath(), "phone-" + Guid.NewGuid().ToString("N"));
			Touches.Start(dir, tablet);
			Console.WriteLine(Screen.Render());
			string line;
			while (!Phone.Closed && (line = Console.ReadLine()) != null && line.Trim() != "quit")
			{
				if (line.Trim().Length == 0)
					continue;
				Console.WriteLine("> " + line.Trim());
				var error = Touches.Run(line.Trim());
				if (error != null)
					Console.WriteLine(error);
				Console.WriteLine(Screen.Render());
			}
			return Phone.Crashed == null ? 0 : 1;
		}
	}
}
