// The host example's entry: starts a scene from the arguments, then runs the commands read from standard input.
using System;

public static class Program
{
	public static void Main(string[] args)
	{
		Host.Start(args);
		string sLine;
		while ((sLine = Console.ReadLine()) != null)
		{
			if (!Host.Run(sLine))
				return;
		}
		Host.Run("quit");
	}
}
