using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the start program does (the stand-in's player loop) in a fresh data folder and keeps its log.
/// </summary>
public class GameRun
{
	// One data folder for the test process (the game keeps its paths in statics), emptied for each new run.
	static readonly string root = Directory.CreateTempSubdirectory("game").FullName;
	public string DataDir { get { return root; } }
	readonly StringWriter log = new StringWriter();

	// Each run stands for a new start of the program: the game's mutable statics go back to their first values.
	static readonly List<(System.Reflection.FieldInfo field, object value, object[] items)> statics = TakeStatics();

	static List<(System.Reflection.FieldInfo, object, object[])> TakeStatics()
	{
		var list = new List<(System.Reflection.FieldInfo, object, object[])>();
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", root);
		foreach (var asm in new[] { typeof(GameStartup).Assembly, typeof(Steamworks.SteamAPI).Assembly, typeof(AkSoundEngine).Assembly })
			foreach (var type in asm.GetTypes().Where(t => !t.ContainsGenericParameters))
			{
				try { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(type.TypeHandle); } catch (Exception) { continue; }
				foreach (var f in type.GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
				{
					if (f.IsLiteral || f.IsInitOnly) continue;
					object v = f.GetValue(null);
					object[] items = v is System.Collections.IList l && !(v is Array) ? l.Cast<object>().ToArray() : null;
					if (v is System.Collections.IDictionary d)
					{
						var entries = new List<object>();
						for (var e = d.GetEnumerator(); e.MoveNext();) entries.Add(e.Entry);
						items = entries.ToArray();
					}
					list.Add((f, v, items));
				}
			}
		return list;
	}

	static void ResetStatics()
	{
		foreach (var (f, v, items) in statics)
		{
			f.SetValue(null, v);
			if (v is System.Collections.IDictionary d) { d.Clear(); foreach (System.Collections.DictionaryEntry e in items) d[e.Key] = e.Value; }
			else if (v is System.Collections.IList l && items != null) { l.Clear(); foreach (var o in items) l.Add(o); }
		}
	}

	public GameRun(bool keepData = false)
	{
		if (!keepData) { Directory.Delete(root, true); Directory.CreateDirectory(root); }
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", root);
		Environment.SetEnvironmentVariable("STEAM_WORKSHOP_DIR", Path.Combine(root, "Workshop"));
	}

	public string Log { get { return log.ToString(); } }

	public GameRun Boot(string scene, string keys = "", int frames = 0)
	{
		var old = Console.Out;
		Console.SetOut(log);
		try
		{
			ResetStatics();
			UnityEngine.Input.LoadKeyScript(keys);
			PlayerLoopHost.Boot(scene, typeof(GameStartup).Assembly);
			Step(frames);
		}
		finally { Console.SetOut(old); }
		return this;
	}

	public GameRun Step(int frames)
	{
		var old = Console.Out;
		Console.SetOut(log);
		try
		{
			for (int i = 0; i < frames && !PlayerLoopHost.QuitRequested; i++) { PlayerLoopHost.Step(); WaitForWorkers(); }
		}
		finally { Console.SetOut(old); }
		return this;
	}

	// The game reads and writes areas on worker threads (ThreadManager) and waits frames for them; a frame here takes no
	// real time, so each frame waits for them to end, as a frame of the game would be long enough for them.
	static void WaitForWorkers()
	{
		var quit = (Action)typeof(GameSystem).GetField("OnApplicationQuit", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null);
		foreach (var d in quit?.GetInvocationList() ?? new Delegate[0])
			while (d.Target is ThreadManager m && m.IsAliveThread()) System.Threading.Thread.Sleep(1);
	}

	/// <summary>Steps until the condition holds; fails after the given number of frames.</summary>
	public GameRun StepUntil(Func<bool> condition, int maxFrames = 1200)
	{
		for (int i = 0; i < maxFrames && !condition(); i++) Step(1);
		Assert.True(condition(), "condition not reached; log:\n" + Tail());
		return this;
	}

	public string Tail(int chars = 4000)
	{
		var s = Log;
		return s.Length > chars ? s.Substring(s.Length - chars) : s;
	}

	static IEnumerable<ProcessBase> Processes(ProcessBase p)
	{
		var list = (List<ProcessBase>)typeof(ProcessManager).GetField("processList", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(p.ChildProcessManager);
		return list.SelectMany(c => Processes(c).Prepend(c));
	}

	/// <summary>Whether a process of type T runs in the game's process tree.</summary>
	public static bool Running<T>() { return GameSystem.MainProces != null && Processes(GameSystem.MainProces).Any(p => p is T); }
}
