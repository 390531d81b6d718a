using System;

/// <summary>
/// The start: builds the first scene and runs the game, reading one command a line from standard
/// input until it ends.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		Session session = new Session(Console.WriteLine);
		try
		{
			session.Start(Options.Parse(args));
			string line;
			while (!session.Quit && (line = Console.ReadLine()) != null)
				session.Run(line);
		}
		finally
		{
			session.Dispose();
		}
		return 0;
	}
}
