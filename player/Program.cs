// The start: dotnet run --project player -- <frames> [input-file]
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Exits with code 2 and a usage line when no frame count is given; a missing input file means an
/// empty script.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		if (args.Length < 1)
		{
			Console.Error.WriteLine("usage: dotnet run --project player -- <frames> [input-file]");
			return 2;
		}
		Scene.Build();
		Scene.Run(int.Parse(args[0]), args.Length > 1 ? File.ReadAllText(args[1]) : string.Empty);
		foreach (Exception e in EngineHost.Exceptions)
			Console.Error.WriteLine(e);
		// The exit code is 1 if the engine host recorded any exception during the run, otherwise
		// 0.
		return EngineHost.Exceptions.Count == 0 ? 0 : 1;
	}
}
