// Host builder part for scenes 1 and 2: the player with his knife and grenades (his guns and ammo come
// from _SceneParameters), the weapon prefabs the scripts load, and near his start an ammo box, a gun to
// pick ammo from, a wall to search (HitTheWall) and a closet to hide in out of the enemies' sight (the
// batteries and their places are host/Doors.cs's). Usable objects: a collider on the items layer (10) and
// a Description. The player stands at the origin facing +z.
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>The weapon prefabs by path and script: the pools load the first six, the arena store sells all eight.</summary>
	static readonly (string name, System.Type script)[] guns =
	{
		("USP Tactical", typeof(USP)), ("Colt MK5", typeof(ColtMK5)), ("Mp5", typeof(Mp5)), ("Tompson", typeof(Tompson)),
		("DoubleGun", typeof(DoubleGun)), ("Spas 12", typeof(Spas12)), ("ScarL", typeof(ScarL)), ("MicroUZI", typeof(MicroUZI)),
	};

	static AnimationClip Clip(string name, float length = 1) { return new AnimationClip { name = name, length = length, wrapMode = WrapMode.Loop }; }

	static AudioClip Sound(string path) { return (AudioClip)Resources.Load("Sounds/" + path); }

	/// <summary>The step delay by walking speed that the player's and the enemies' step sounds follow.</summary>
	static AnimationCurve StepSync() { return new AnimationCurve(new Keyframe(0, 0.6f), new Keyframe(6, 0.3f)); }

	/// <summary>Fills the clips, sounds (from Sounds/folder) and textures a script's prefab holds, single or two of a
	/// kind, named after the owner and field.</summary>
	static void Assets(object script, string owner, string folder, float clipLength = 1)
	{
		foreach (FieldInfo f in script.GetType().GetFields())
		{
			string name = owner + " " + f.Name;
			if (f.FieldType == typeof(AnimationClip)) f.SetValue(script, Clip(name, clipLength));
			else if (f.FieldType == typeof(AnimationClip[])) f.SetValue(script, new[] { Clip(name + "0", clipLength), Clip(name + "1", clipLength) });
			else if (f.FieldType == typeof(AudioClip)) f.SetValue(script, Sound(folder + "/" + name));
			else if (f.FieldType == typeof(AudioClip[])) f.SetValue(script, new[] { Sound(folder + "/" + name + "0"), Sound(folder + "/" + name + "1") });
			else if (f.FieldType == typeof(Texture2D)) f.SetValue(script, Resources.Load("Textures/Gui/" + owner));
		}
	}

	/// <summary>A grenade prefab: a body, a hidden mesh, a sound source, Light and Spotter children (off) and its script T.</summary>
	static GameObject GrenadePrefab<T>(string path) where T : Component
	{
		GameObject g = Engine.Prefab(path);
		g.AddComponent<Rigidbody>();
		g.AddComponent<MeshRenderer>().enabled = false;
		g.AddComponent<AudioSource>();
		Obj("Light", g.transform).SetActive(false);
		Obj("Spotter", g.transform).SetActive(false);
		g.AddComponent<T>();
		return g;
	}

	static void PlayerPrefabs()
	{
		foreach (var gun in guns)
		{
			GameObject g = Engine.Prefab("Prefabs/Weapons/" + gun.name);
			g.layer = 12;
			g.AddComponent<BoxCollider>().isTrigger = true;
			Obj<Animation>("Mesh", g.transform).AddClip(Clip("Reload"), "Reload");
			Obj<Light>("Flash", g.transform).enabled = false;
			Obj<MeshRenderer>("Muzzle", g.transform).enabled = false;
			Obj("WeaponSpot", g.transform);
			Obj("AmmoIcon", g.transform);
			Assets(g.AddComponent(gun.script), gun.name, "Weapons", 0.5f);
		}
		GrenadePrefab<Grenade>("Prefabs/Weapons/GrenadeMockup").GetComponent<Rigidbody>().useGravity = false;
		foreach (string path in new[] { "Meshes/Misc/PistolHoleDecal", "Prefabs/Particles/GrenadeExplosion", "Prefabs/Particles/BloodOrigin" })
			Engine.Prefab(path);
	}

	static void BuildPlayer()
	{
		PlayerPrefabs();
		GameObject player = Obj("Player", null, 8);
		player.tag = "Player";
		CharacterController body = player.AddComponent<CharacterController>();
		body.center = new Vector3(0, 0.9f, 0);
		body.height = 1.8f;
		body.radius = 0.4f;
		player.AddComponent<CharacterMotor>();
		Animation ani = player.AddComponent<Animation>();
		foreach (string clip in new[] { "PlayerDefaultStay", "PlayerDefaultRun", "PlayerDefaultWalk", "Backwards", "Strafe", "PickUp", "FrontAttack0",
			"FrontAttack1", "BackAttack", "GetHit0", "TiltRight", "TiltLeft", "AimGrenade", "ThrowGrenade", "UseHealthPackInj" })
			ani.AddClip(Clip(clip), clip);
		player.AddComponent<AudioSource>();
		SoundManager sounds = player.AddComponent<SoundManager>();
		sounds.steps = new[] { Sound("Player/Step0"), Sound("Player/Step1") };
		sounds.knifeSounds = new[] { Sound("Player/Knife") };
		sounds.playerHurtSounds = new[] { Sound("Player/Hurt") };
		sounds.playerDeathSounds = new[] { Sound("Player/Death") };
		AnimationController animations = player.AddComponent<AnimationController>();
		animations.weaponStayAnimation = Clip("KnifeStay");
		animations.weaponWalkAnimation = Clip("KnifeWalk");
		animations.weaponRunAnimation = Clip("KnifeRun");
		foreach (AnimationClip clip in new[] { animations.weaponStayAnimation, animations.weaponWalkAnimation, animations.weaponRunAnimation })
			ani.AddClip(clip, clip.name);
		animations.stepSoundSync = StepSync();
		PlayerDamageReciever damage = player.AddComponent<PlayerDamageReciever>();
		damage.heartbeatSound = Sound("Player/Heartbeat");
		damage.healSound = Sound("Player/Heal");

		Transform hips = Obj("hips", Obj("metarig", player.transform).transform).transform;
		hips.localPosition = new Vector3(0, 1, 0);
		Transform spine = Obj("spine", hips).transform;
		Transform chest = Obj("chest", spine).transform;
		chest.localPosition = new Vector3(0, 0.3f, 0);
		Transform head = Obj("head", Obj("neck", chest).transform).transform;
		head.localPosition = new Vector3(0, 0.6f, 0);
		Obj("shoulder_L", chest);
		Transform hand = Obj("hand_R", Obj("shoulder_R", chest).transform).transform;
		hand.localPosition = new Vector3(0.3f, -0.2f, 0.3f);

		Transform holder = Obj("PlayerCameraHolder", player.transform).transform;
		Camera camera = Obj<Camera>("PlayerCamera", holder);
		camera.tag = "MainCamera";
		MotorMotionInput motion = player.AddComponent<MotorMotionInput>();
		motion.cameraPosition = new Vector3(0.3f, 1.6f, 0);
		motion.playerHead = head;
		player.AddComponent<PlayerStateMachine>();

		WeaponController weapons = player.AddComponent<WeaponController>();
		weapons.handTransform = hand;
		weapons.pistolHolder = Obj("PistolHolder", hips).transform;
		weapons.backHolder = Obj("BackHolder", chest).transform;
		weapons.weapons[0] = Obj<Melee>("Knife", hand).transform;
		weapons.weapons[0].gameObject.AddComponent<MeshRenderer>();
		// The guns, ammo and limits come from _SceneParameters through LevelControl.
		weapons.grenades = 2;
		PlayerSurroundings();
	}

	/// <summary>A usable object: a box collider on the items layer and a Description (the code the action message shows).</summary>
	static GameObject Usable(string name, Vector3 position, string descriptionCode)
	{
		GameObject usable = Obj(name);
		usable.transform.position = position;
		usable.AddComponent<BoxCollider>();
		Describe(usable, descriptionCode);
		return usable;
	}

	/// <summary>Puts the object on the items layer (10) with a Description whose code the action message shows.</summary>
	static void Describe(GameObject usable, string descriptionCode)
	{
		usable.layer = 10;
		Description description = usable.AddComponent<Description>();
		description.realName = "";
		description.descriptionCode = descriptionCode;
	}

	/// <summary>Beside the start: an ammo box and a gun on the floor (left), a wall to search (ahead) and a closet (behind).</summary>
	static void PlayerSurroundings()
	{
		AmmoPickup box = Obj<AmmoPickup>("AmmoBox", null, 12);
		box.transform.position = new Vector3(-2, 0.3f, -2);
		box.ammoType = ammoTypes.pistol;
		box.gameObject.AddComponent<BoxCollider>().isTrigger = true;
		GameObject gun = (GameObject)Object.Instantiate(Resources.Load("Prefabs/Weapons/Tompson"), new Vector3(-2, 0.2f, 0), Quaternion.identity);
		gun.name = "Tompson";

		GameObject wallBody = Usable("Wall", new Vector3(0, 1, 4), "SEARCHWALL");
		wallBody.GetComponent<BoxCollider>().size = new Vector3(3, 3, 1);
		HitTheWall wall = wallBody.AddComponent<HitTheWall>();
		wall.actionAnimation = Clip("SearchWall", 1.5f);
		wall.objCode = "SEARCHWALL";
		wall.sprite = (Sprite)Resources.Load("Sprites/Objectives/Wall");

		HideInCloset closet = Usable("Closet", new Vector3(3, 0, -8), "CLOSET").AddComponent<HideInCloset>();
		closet.comeInAnimation = Clip("ComeIn", 1);
		closet.comeOutAnimation = Clip("ComeOut", 1);
		GameObject mesh = Obj("Mesh", closet.transform, 10);
		mesh.AddComponent<BoxCollider>().size = new Vector3(1, 2, 1);
		mesh.AddComponent<Animation>().AddClip(Clip("LetIn"), "LetIn");
	}
}
