// Test helper: builds the world the way the start does, with persistentDataPath in a fresh folder,
// and drives it with the console's commands, keeping what the player printed.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class Game : IDisposable
{
	public readonly string DataPath = Directory.CreateTempSubdirectory("visualizer-test").FullName;
	readonly StringWriter log = new StringWriter();

	/// <summary>Launches the player (boot scene, then "Prototype" after three seconds) unless told not to.</summary>
	public Game(bool boot = true)
	{
		Engine.Reset(DataPath);
		Engine.Out = log;
		if (boot) Launch();
	}

	// The scripts' static fields as a new process has them: each launch starts from these.
	static readonly (FieldInfo f, object v)[] statics = typeof(GlobalManager).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters)
		.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
		.Where(f => !f.IsLiteral && !f.IsInitOnly).Select(f => (f, f.GetValue(null))).ToArray();

	public void Launch()
	{
		foreach (var (f, v) in statics) f.SetValue(null, v);
		Program.Boot();
		Run("wait 3.1");
	}

	/// <summary>Quits as the OS would, then starts the player again on the same data.</summary>
	public void Relaunch()
	{
		Application.Quit();
		Engine.Reset(DataPath);
		Launch();
	}

	/// <summary>Runs console commands and returns what they printed.</summary>
	public string Run(params string[] commands)
	{
		int start = log.GetStringBuilder().Length;
		foreach (var c in commands) PlayerConsole.Execute(c);
		return log.ToString().Substring(start);
	}

	public string Log { get { return log.ToString(); } }

	public T Find<T>(string name) where T : Component
	{
		var go = PlayerConsole.Find(name);
		return go == null ? null : go.GetComponent<T>();
	}

	public bool Shows(string name) { return PlayerConsole.Find(name) != null; }

	public void Dispose()
	{
		Engine.Reset();
		Engine.Out = Console.Out;
		try { Directory.Delete(DataPath, true); } catch (IOException) { }
	}
}
