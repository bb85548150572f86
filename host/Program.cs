// The start program: plays the Unity player's part through the engine stand-in.
// host [--scene NAME] [--frames N] [--keys FILE] [--data DIR]
using System;
using System.IO;
using UnityEngine;

static class Program
{
	static int Main(string[] args)
	{
		string scene = "CompanyLogo", keys = null;
		int frames = 600;
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			switch (args[i])
			{
				case "--scene": scene = args[i + 1]; break;
				case "--frames": frames = int.Parse(args[i + 1]); break;
				case "--keys": keys = args[i + 1]; break;
				case "--data": Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.GetFullPath(args[i + 1])); break;
				default: Console.Error.WriteLine("usage: host [--scene NAME] [--frames N] [--keys FILE] [--data DIR]"); return 2;
			}
		}
		if (keys != null) UnityEngine.Input.LoadKeyScript(File.ReadAllText(keys));
		PlayerLoopHost.Boot(scene, typeof(GameStartup).Assembly);
		for (int f = 0; f < frames && !PlayerLoopHost.QuitRequested; f++)
		{
			// As in the Unity player, an exception is logged and the next frame runs.
			try { PlayerLoopHost.Step(); }
			catch (Exception e) { Console.WriteLine("Exception: " + e); }
		}
		return 0;
	}
}
