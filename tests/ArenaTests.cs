using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Xunit.Abstractions;

public class ArenaTests
{
	readonly ITestOutputHelper o;
	public ArenaTests(ITestOutputHelper o) { this.o = o; }

	[Fact]
	public void Scratch()
	{
		Engine.ResetPrefs();
		Scenes.Load(2);
		Engine.Frame();
		GameObject.Find("ArenaWaveGenerator").GetComponent<ArenaWaveGenerator>().CancelInvoke();
		GameObject b = (GameObject)Object.Instantiate(Resources.Load("Prefabs/Enemies/Thug/Slave"), new Vector3(0, 0, 6), Quaternion.Euler(0, 180, 0));
		b.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
		o.WriteLine("cam " + LevelControl.playerCamera.transform.position + " fwd " + LevelControl.playerCamera.transform.forward);
		Engine.Hold("mouse 1"); Engine.Frames(30);
		o.WriteLine("cam " + LevelControl.playerCamera.transform.position + " fwd " + LevelControl.playerCamera.transform.forward + " aimed " + LevelControl.playerStateMachine.aimed);
		Engine.Hold("mouse 0"); Engine.Frames(60);
		o.WriteLine("bot hp " + b.GetComponent<MainDamageReciever>().health + " ammo " + LevelControl.playerWeapon.mm42 + " cw " + LevelControl.playerWeapon.currentWeapon);
		o.WriteLine(string.Join("\n", Engine.Log.Distinct()));
	}
}
