// The start: plays Unity's player. It registers the main scene, builds the boot scene (an object
// with Init, which loads "Prototype" after three seconds) and runs the console on standard input.
using System;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		Boot();
		PlayerConsole.Run(Console.In);
	}

	/// <summary>What the player does at launch; tests call it too.</summary>
	public static void Boot()
	{
		Engine.RegisterScene("Prototype", PrototypeScene.Build);
		Engine.StartScene(() => new GameObject("Init").AddComponent<Init>());
	}
}
