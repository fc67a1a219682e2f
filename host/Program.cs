using System;
using UnityEngine;

/// <summary>
/// The start: does Unity's part. It registers the game scene, starts a new world (or the save
/// file named on the command line) as the File menu would, then runs one frame for each line
/// typed on standard input, until the input ends or the game quits.
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		GameScene.Register();
		GameScene.Start(args.Length > 0 ? args[0] : null);
		string line;
		while(!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
		{
			HostInput.Run(line);
		}
	}
}
