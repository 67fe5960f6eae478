using System;
using UnityEngine;

/// <summary>
/// The start: builds the scene (main, KTest, PTest, KAudioTest or KMonoTest), runs a second of
/// frames, then runs the commands on standard input until EOF or until the game quits.
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		SceneBuilder.Build(args.Length > 0 ? args[0] : "main");
		UnityHost.Run(1f);
		string line;
		while (!UnityHost.QuitRequested && (line = Console.ReadLine()) != null)
		{
			HostCommands.Exec(line);
		}
	}
}
