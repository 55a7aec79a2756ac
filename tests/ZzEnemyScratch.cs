using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class ZzEnemyScratch
{
	readonly ITestOutputHelper o;
	public ZzEnemyScratch(ITestOutputHelper o) { this.o = o; }

	string Desc(GameObject g)
	{
		var m = g.GetComponent<MainDamageReciever>();
		object act = g.GetComponent<SquareHead>()?.currentAction?.Method.Name ?? (object)g.GetComponent<SquareHeadBomber>()?.currentAction?.Method.Name ?? g.GetComponent<SupportBot>()?.currentAction?.Method.Name;
		return $"{g.name}{g.transform.position} {act} hp {(m ? m.health : -1)} L{g.layer}";
	}

	[Fact]
	public void Explore()
	{
		Engine.ResetPrefs();
		Scenes.Load(1);
		Engine.Frame();
		var pd = LevelControl.playerDamage;
		for (int i = 0; i < 60; i++)
		{
			if (i == 2) Engine.Hold("mouse 1"); if (i == 5) { Engine.Press("mouse 0"); } if (i == 6) Engine.Release("mouse 1");
			if (i == 20) Engine.SetAxis("Vertical", 1);
			Engine.Frames(10);
			o.WriteLine($"{i} player {LevelControl.player.transform.position} hp {pd.health} | " + string.Join(" | ", Engine.objects.Where(g => g.transform.parent == null && g.layer == 13 || g.layer == 15 && g.transform.parent == null).Select(Desc)));
		}
		foreach (var l in Engine.Log.Distinct()) o.WriteLine(l);
	}
}
