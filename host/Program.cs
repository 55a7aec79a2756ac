// The host: does the engine's part for the game scripts. It builds the objects a scene holds,
// runs the frames and feeds the input it reads from stdin. (Skeleton: the stub helper fills it in.)
using System;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>Builds scene n into the empty scene: 0 the main menu, 1 a story level, 2 an arena.</summary>
	public static void Build(int n)
	{
		switch (n)
		{
			case 0: Menu(); break;
			case 1: Level(false); break;
			case 2: Level(true); break;
			default: throw new ArgumentException("the host does not build scene " + n);
		}
	}

	static void Menu() { }
}

public static class Program
{
	public static int Main(string[] args) { return 0; }
}
