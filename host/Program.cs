using System;
using System.IO;

namespace Host
{
	// dotnet run --project host -- [SCRIPT]: starts at the Splash scene and runs the commands of SCRIPT,
	// or of standard input, one a line.
	public static class Program
	{
		public static int Main(string[] args)
		{
			GameHost tHost = new GameHost();
			tHost.Start();
			using (TextReader tInput = args.Length > 0 ? new StreamReader(args[0]) : Console.In)
			{
				tHost.Execute(tInput);
			}
			tHost.Quit();
			return 0;
		}
	}
}
