using System;

namespace Player
{
	// Registers the build's scenes, loads build index 0 (or the scene named as the first
	// argument) and runs the commands typed on standard input, one a line.
	public static class Program
	{
		public static int Main(string[] args)
		{
			Session session = new Session();
			session.Start(args.Length > 0 ? args[0] : null);
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				if (!session.Run(line)) { break; }
			}
			return 0;
		}
	}
}
