using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class ZzArenaScratch
{
	readonly ITestOutputHelper o;
	public ZzArenaScratch(ITestOutputHelper o) { this.o = o; }

	[Fact]
	public void Scratch()
	{
		Engine.ResetPrefs();
		Scenes.Load(2);
		GameObject.Find("ArenaWaveGenerator").GetComponent<ArenaWaveGenerator>().enabled = false;
		Engine.Frame();
		GameObject b = (GameObject)Object.Instantiate(Resources.Load("Prefabs/Enemies/Thug/Slave"), new Vector3(0, 0, 6), Quaternion.Euler(0, 180, 0));
		Engine.Frame();
		b.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
		b.GetComponent<ArenaBot>().enabled = false;
		Engine.Hold("mouse 1"); Engine.Frames(30);
		Engine.SetAxis("Mouse X", -1); Engine.Frames(3); Engine.SetAxis("Mouse X", 0); Engine.Frames(10);
		Transform cam = LevelControl.playerCamera.transform;
		o.WriteLine("cam " + cam.position + " fwd " + cam.forward);
		RaycastHit hit;
		if (Physics.Raycast(cam.position, cam.forward, out hit, 100, ~256)) o.WriteLine("hit " + hit.collider.name + " layer " + hit.collider.gameObject.layer + " at " + hit.point);
		Mp5 gun = LevelControl.playerWeapon.weapons[LevelControl.playerWeapon.currentWeapon].GetComponent<Mp5>();
		o.WriteLine("gun cam " + gun.playerCam.name + " " + gun.playerCam.position + " fwd " + gun.playerCam.forward + " held " + (LevelControl.playerWeapon.weapons[LevelControl.playerWeapon.currentWeapon] == gun.transform));
		Engine.Hold("mouse 0"); Engine.Frames(60);
		o.WriteLine("bot hp " + b.GetComponent<MainDamageReciever>().health + " bullets " + LevelControl.playerWeapon.bullets);
		o.WriteLine(string.Join("\n", Engine.Log.Distinct()));
	}
}
