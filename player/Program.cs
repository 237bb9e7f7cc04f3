// Starts the game in the console host: `dotnet run --project player [-- --debug]`, then one command a line.
using System;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		var host = new Host(Array.IndexOf(args, "--debug") >= 0);
		Console.WriteLine(host.Changes());
		string line;
		while (!Engine.quitRequested && (line = Console.ReadLine()) != null)
		{
			Console.WriteLine("> " + line);
			string result = host.Run(line);
			if (result != null) Console.WriteLine(result);
		}
		if (!Engine.quitRequested) host.Quit();
	}
}
