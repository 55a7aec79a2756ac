using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class ZzEnemyScratch
{
	readonly ITestOutputHelper o;
	public ZzEnemyScratch(ITestOutputHelper o) { this.o = o; }

	[Fact]
	public void Explore()
	{
		Engine.ResetPrefs();
		Scenes.Load(1);
		Engine.Frame();
		GameObject sh = GameObject.Find("SquareHead");
		var s = sh.GetComponent<SquareHead>();
		var pd = LevelControl.playerDamage;
		for (int i = 0; i < 40; i++)
		{
			if (i == 5) { Engine.Press("mouse 0"); }
			Engine.Frames(10);
			o.WriteLine($"{i} pos {sh.transform.position} act {s.currentAction.Method.Name} tag {sh.tag} hp {pd.health} yaw {sh.transform.eulerAngles.y}");
		}
		foreach (var l in Engine.Log) o.WriteLine(l);
	}
}
