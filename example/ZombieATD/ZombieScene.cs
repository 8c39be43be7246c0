// The engine host's part: the assets the scripts load by path, and the "ZombieATD" scene built in
// code with the objects and fields the scripts look up. Art and sound are blank placeholders.
using System;
using System.Collections.Generic;
using System.Reflection;
using Advertising;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using UnityStandardAssets.ImageEffects;

public static class ZombieScene
{
	/// <summary>
	/// The y of 10.4 is the top of the ground: its 1 m box is centred at 9.9, so the player starts
	/// on the surface.
	/// </summary>
	public static readonly Vector3 PlayerStart = new Vector3(20f, 10.4f, 58f);
	const int IgnoreRaycast = 2, ListenerLayer = 8;

	/// <summary>Registers the assets and the scene with the engine stand-in.</summary>
	public static void Setup()
	{
		// Program calls Setup before LoadScene("ZombieATD"), so the builder is registered under
		// that name by the time the scene loads.
		EngineHost.Build(RegisterAssets);
		EngineHost.RegisterScene("ZombieATD", BuildScene);
	}

	// ---- helpers ----

	static GameObject Obj(string name, Transform parent = null, Vector3 local = default, params Type[] types)
	{
		var g = new GameObject(name, types);
		// With worldPositionStays false, the local position set next is relative to the parent;
		// with no parent it is a world position.
		if (parent != null) g.transform.SetParent(parent, false);
		g.transform.localPosition = local;
		return g;
	}

	static T Add<T>(GameObject g, Action<T> setup = null) where T : Component
	{
		// The setup runs on the new component before Add returns, so its fields are filled before
		// the next component is added.
		T c = g.AddComponent<T>();
		setup?.Invoke(c);
		return c;
	}

	/// <summary>For the fields the scripts keep private but serialized, which the editor would fill.</summary>
	static void Set(object target, string field, object value) =>
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);

	static AudioClip Clip(string name, float length) => new AudioClip { name = name, length = length };

	static void Asset(string path, UnityEngine.Object asset)
	{
		// GameObject assets take the last path segment as their name, so "Prefub/BigWaveZombie"
		// replaces the "Zombie" set by Obj; other assets keep their names.
		if (asset is GameObject g) g.name = path.Substring(path.LastIndexOf('/') + 1);
		EngineHost.RegisterAsset(path, asset);
	}

	static SphereCollider Sphere(GameObject g, float radius, Vector3 center = default, bool trigger = false) =>
		Add<SphereCollider>(g, c => { c.radius = radius; c.center = center; c.isTrigger = trigger; });

	static BoxCollider Box(GameObject g, Vector3 size, Vector3 center = default) =>
		Add<BoxCollider>(g, c => { c.size = size; c.center = center; });

	// ---- assets ----

	static void RegisterAssets()
	{
		// Fast zombies get 100 hp and 10 damage, and big ones 300 hp, 20 damage and 1.3 times the
		// size; the variants differ only in the task component that the callback adds.
		Asset("Prefub/FastFreeZombie", Zombie("fastzombie", false, 100, 10, z => Add<EnemyGroupFree>(z)));
		Asset("Prefub/BigFreeZombie", Zombie("bigzombie", true, 300, 20, z => Add<EnemyGroupFree>(z)));
		Asset("Prefub/FastWaveZombie", Zombie("fastzombie", false, 100, 10, z => Add<EnemyGroupWave>(z)));
		Asset("Prefub/BigWaveZombie", Zombie("bigzombie", true, 300, 20, z => Add<EnemyGroupWave>(z)));
		Asset("Prefub/ZombieTutorialWalk", Zombie("fastzombie", false, 100, 10, z => Add<EnemyTutorial>(z, t => t.zombieTutorialGroupWalk = true)));
		Asset("Prefub/ZombieTutorialEat", Zombie("fastzombie", false, 100, 10, z => Add<EnemyTutorial>(z)));
		Asset("Prefub/zombieDeathFast", Ragdoll());
		Asset("Prefub/zombieDeathBig", Ragdoll());
		// Registers Blood0 to Blood4.
		for (int i = 0; i < 5; i++) Asset("Prefub/Blood/Blood" + i, Effect());
		Asset("Prefub/Headshot", Add<EnemyHShot>(Obj("Headshot")).gameObject);
		Asset("Prefub/Explosive", Obj("Explosive"));

		GameObject trace = Obj("TraceBulletStatic");
		Add<LineRenderer>(trace);
		Add<inactiveOnTime>(trace);
		Asset("TraceBulletStatic", trace);
		Asset("PistolFire", Effect());
		Asset("GunFire", Effect());
		GameObject cartridge = Obj("PistolCartridge");
		// A tiny sphere with a 0.01 mass rigidbody on layer 2.
		cartridge.layer = IgnoreRaycast;
		Sphere(cartridge, 0.02f);
		Add<Rigidbody>(cartridge, r => r.mass = 0.01f);
		Asset("PistolCartridge", cartridge);

		// The enum value names the object, but Asset renames it after the path, for example to
		// "AmmoClipGun".
		Asset("AidKit", Pickup(TypeSupportObjects.AidKit));
		Asset("AmmoClipGun", Pickup(TypeSupportObjects.AmmoClip));
		Asset("GunStatic", Pickup(TypeSupportObjects.GunStatic));
		Asset("Bonus", Pickup(TypeSupportObjects.Bonus));
		GameObject meat = Obj("PointMeat");
		meat.layer = IgnoreRaycast;
		// A 3 m trigger sphere, with a MeatHere marker 0.8 m along x from its centre.
		Sphere(meat, 3f, default, true);
		Obj("MeatHere", meat.transform, new Vector3(0.8f, 0f, 0f));
		Add<EnemyMeatZone>(meat);
		Asset("PointMeat", meat);

		// Registers variants 0 to 3 each of attack, rage and hurt.
		for (int i = 0; i < 4; i++)
		{
			Asset("Sounds/zombie_attack" + i, Clip("zombie_attack" + i, 1.2f));
			Asset("Sounds/zombie_rage" + i, Clip("zombie_rage" + i, 2f));
			Asset("Sounds/zombie_hurt" + i, Clip("zombie_hurt" + i, 0.8f));
		}
		Asset("Sounds/explosion", Clip("explosion", 2.5f));
		Asset("Sounds/zombie_explosion", Clip("zombie_explosion", 2.5f));
	}

	/// <summary>A self-removing effect (blood, muzzle flash).</summary>
	static GameObject Effect()
	{
		GameObject g = Obj("Effect");
		Add<EnemyDestroyBlood>(g);
		return g;
	}

	static GameObject Pickup(TypeSupportObjects type)
	{
		GameObject g = Obj(type.ToString());
		Add<supportObjectsScript>(g, s => s.type = type);
		return g;
	}

	/// <summary>
	/// Root tagged "Zombie" on layer 2 with its data and task scripts; children: the model with the
	/// body and head hit zones in it (hidden with it on death), and the small listener on layer 8
	/// that hears shots.
	/// </summary>
	static GameObject Zombie(string enemyName, bool big, int hp, int damage, Action<GameObject> task)
	{
		float s = big ? 1.3f : 1f;
		GameObject z = Obj("Zombie");
		z.tag = "Zombie";
		z.layer = IgnoreRaycast;
		Transform model = Obj("zombieModel", z.transform).transform;
		GameObject body = Obj("Body", model);
		// The body box is 1.1*s tall and centred at 0.4 + 0.55*s, so its bottom stays at 0.4 for
		// any size; its top lies at 1.5 for fast zombies and 1.83 for big ones.
		Box(body, new Vector3(0.6f, 1.1f, 0.4f) * s, new Vector3(0f, 0.4f + 0.55f * s, 0f));
		Add<EnemyGetDMG>(body);
		GameObject head = Obj("Head", model);
		// The head's centre lies one radius above the body's top, so the sphere rests on it: 1.7
		// for fast zombies and 0.4 + 1.43 + 0.26 = 2.09 for big ones.
		Sphere(head, 0.2f * s, new Vector3(0f, 0.4f + 1.1f * s + 0.2f * s, 0f));
		Add<EnemyGetDMG>(head, h => h.headShoot = true);
		GameObject listener = Obj("ZombieListener", z.transform);
		listener.tag = "ZombieListener";
		listener.layer = ListenerLayer;
		Sphere(listener, 0.1f, new Vector3(0f, 0.2f, 0f));

		Add<NavMeshAgent>(z);
		Add<Animator>(z);
		Add<Rigidbody>(z, r => r.isKinematic = true);
		// Centring at half the height puts the controller's base at the root.
		Add<CharacterController>(z, c => { c.radius = 0.35f * s; c.height = 1.8f * s; c.center = new Vector3(0f, 0.9f * s, 0f); });
		Add<EnemyData>(z, d => { d.enemyName = enemyName; d.enemyHP = hp; d.enemyDamage = damage; });
		// The task component must be on the object before the two flags below are read from which
		// components are present.
		task(z);
		EnemyData data = z.GetComponent<EnemyData>();
		data.enemyFreeWalkGroup = z.GetComponent<EnemyGroupFree>() != null;
		data.enemyTutorial = z.GetComponent<EnemyTutorial>() != null;
		Add<EnemyAttack>(z);
		Add<EnemyEatHero>(z);
		Add<DebugEnemy>(z);
		return z;
	}

	static GameObject Ragdoll()
	{
		GameObject root = Obj("zombieDeath");
		// Hips 1 m above the ragdoll root, on layer 2.
		GameObject hips = Obj("Hips", root.transform, new Vector3(0f, 1f, 0f));
		hips.layer = IgnoreRaycast;
		Sphere(hips, 0.2f);
		Rigidbody body = Add<Rigidbody>(hips, r => r.mass = 20f);
		Add<EnemyRagdoll>(root, r => r.getbody = body);
		return root;
	}

	// ---- the scene ----

	static void BuildScene()
	{
		GameObject ground = Obj("Ground");
		ground.isStatic = true;
		// The ground is 130 m square and centred at (20, 9.9, 64), so it spans x -45 to 85 and z
		// -1 to 129, with its top at 10.4.
		Box(ground, new Vector3(130f, 1f, 130f), new Vector3(20f, 9.9f, 64f));
		GameObject wall = Obj("Wall");
		wall.isStatic = true;
		// 20 m wide and 4 m high, standing from 10.4 to 14.4 at z 50, 8 m along z from the
		// player's start.
		Box(wall, new Vector3(20f, 4f, 1f), new Vector3(20f, 12.4f, 50f));
		for (int i = 0; i < 22; i++)
		{
			// All lie far from the player but 16, the first tutorial zombie's; 9, where the camera
			// turns in the tutorial, is behind the second tutorial zombie.
			double a = i * Math.PI / 8 + (i > 16 ? 0.2 : 0);
			// Points lie on a 55 m circle around (20, 64) at steps of π/8; i = 4 gives (75, 10.4,
			// 64). Step 16 equals a full turn, so without the 0.2 rad, points 17 to 21 would fall
			// on points 1 to 5.
			Vector3 p = new Vector3(20f + (float)Math.Sin(a) * 55f, 10.4f, 64f + (float)Math.Cos(a) * 55f);
			if (i == 9) p = new Vector3(-17f, 10.4f, 91.6f);
			// Point 16 is fixed at (8, 10.4, 78), about 23 m from the player's start.
			Obj("EnemyPointSpawn" + i, null, i == 16 ? new Vector3(8f, 10.4f, 78f) : p);
		}

		// The HUD is built first because BuildPlayer hands it to linksFromObjects.
		uiController ui = BuildHud();
		GameObject player = BuildPlayer(ui);

		GameObject units = Obj("Units");
		GameObject enemy = Obj("Enemy");
		EnemyWaveSystem waves = Add<EnemyWaveSystem>(enemy, w => w.units = units.transform);
		// getBodyHero is the player's child named "Model", which BuildPlayer creates.
		Add<Enemy>(enemy, e => { e.enemyWaveScrGet = waves; e.unitsHere = units; e.getBodyHero = player.transform.FindChild("Model"); });
		Add<EnemyRandomSpawn>(enemy, r => r.units = units.transform);
		Add<EnemyStat>(enemy);

		Add<resetInfo>(Obj("ResetInfo"));
		Add<Fps>(Obj("FPS"), f => f.showFPS = true);
		Add<AdManager>(Obj("AdManager"), a => a.appKey = "zombie-atd-example-key");
		// Outside the pickups' range, so that none lands on a bomb.
		Vector3[] bombs = { new Vector3(45f, 10.4f, 75f), new Vector3(-5f, 10.4f, 62f), new Vector3(25f, 10.4f, 100f) };
		for (int i = 0; i < bombs.Length; i++)
		{
			GameObject bomb = Obj("Bomb" + i, null, bombs[i]);
			GameObject model = Obj("BombModel", bomb.transform);
			// A 0.8 by 1.6 m box standing on its base; itsBomb marks the hit zone as a bomb's.
			Box(model, new Vector3(0.8f, 1.6f, 0.8f), new Vector3(0f, 0.8f, 0f));
			Add<EnemyGetDMG>(model, d => d.itsBomb = true);
			// The bomb's script gets the model object, whose box takes the hits.
			Add<BombExplosion>(bomb, b => b.bombModel = model);
		}
	}

	static Image UiImage(string name, Transform parent, bool active = true)
	{
		GameObject g = Obj(name, parent, default, typeof(RectTransform));
		// Inactive objects are created this way for texts and panels that are hidden at the start.
		g.SetActive(active);
		return Add<Image>(g);
	}

	static Text UiText(string name, Transform parent, string text = "", bool active = true)
	{
		GameObject g = Obj(name, parent, default, typeof(RectTransform));
		g.SetActive(active);
		return Add<Text>(g, t => t.text = text);
	}

	static uiController BuildHud()
	{
		Transform hud = Obj("HUD", null, default, typeof(RectTransform)).transform;
		uiController ui = Add<uiController>(hud.gameObject);
		ui.shootButton = new Sprite { name = "shoot" };
		ui.walkButton = new Sprite { name = "walk" };
		ui.hpBarI = UiImage("HpBar", hud);
		ui.ammoBarI = UiImage("AmmoBar", hud);
		ui.aimI = UiImage("Aim", hud);
		// The aim image exists but is disabled, so Show leaves it out until it is enabled.
		ui.aimI.enabled = false;
		ui.shootModeI = UiImage("ShootModeButton", hud);
		// Shoot mode starts showing the shoot sprite.
		ui.shootModeI.sprite = ui.shootButton;
		ui.waveI = UiImage("WaveBar", hud);
		ui.bloodL = UiImage("BloodLeft", hud);
		ui.bloodR = UiImage("BloodRight", hud);
		ui.changeWeaponI = UiImage("ChangeWeaponButton", hud);
		ui.pauseI = UiImage("PauseButton", hud);
		ui.touchMoveI = UiImage("MovePad", hud);
		UiText("Label", ui.touchMoveI.transform);
		// Only the move pad is a joystick; Commands drags this pad for stick and the view pad for
		// look.
		Add<TouchPad>(ui.touchMoveI.gameObject, p => p.Joystick = true);
		ui.touchViewI = UiImage("ViewPad", hud);
		UiText("Label", ui.touchViewI.transform);
		Add<TouchPad>(ui.touchViewI.gameObject);
		ui.ammoBarT = UiText("AmmoText", hud);
		ui.waveT = UiText("WaveText", hud);
		ui.pointsT = UiText("PointsText", hud);
		ui.tutorialT = UiText("TutorialText", hud, "", false);
		ui.tutorialYesT = UiText("YesButton", hud, "", false);
		UiImage("Background", ui.tutorialYesT.transform);
		ui.tutorialNoT = UiText("NoButton", hud, "", false);
		ui.pauseT = UiText("PauseText", hud, "", false);
		// The pistol's ammo text starts as the infinity sign.
		ui.ammoPistolT = UiText("PistolAmmoText", hud, "\u221e");

		GameObject panel = Obj("VotePanel", hud, default, typeof(RectTransform));
		// The vote panel starts hidden.
		panel.SetActive(false);
		voteScript vote = Add<voteScript>(panel);
		vote.sOn = new Sprite { name = "starOn" };
		vote.sOff = new Sprite { name = "starOff" };
		// Each name is a field of voteScript, filled by reflection; the image drops the first
		// letter, so "s13" becomes "Star13".
		foreach (string star in new[] { "s11", "s12", "s13", "s14", "s15", "s21", "s22", "s23", "s24", "s25" })
		{
			Image image = UiImage("Star" + star.Substring(1), panel.transform);
			image.sprite = vote.sOff;
			Set(vote, star, image);
		}
		vote.t1 = UiText("ControlVote", panel.transform);
		vote.t2 = UiText("GameVote", panel.transform);
		vote.tRes = UiText("ConfirmVote", panel.transform);
		ui.voteS = vote;
		return ui;
	}

	static GameObject BuildPlayer(uiController ui)
	{
		GameObject player = Obj("Player", null, PlayerStart);
		player.tag = "Player";
		player.layer = IgnoreRaycast;
		Add<CharacterController>(player, c => { c.radius = 0.4f; c.height = 1.8f; c.center = new Vector3(0f, 0.9f, 0f); });
		// A trigger with a clip's name plays it on its layer for its length. Reload and
		// changeWeapon share layer 2, so triggering one replaces the other, and the replaced
		// clip's end event is not sent.
		Add<Animator>(player, a => a.runtimeAnimatorController = new RuntimeAnimatorController
		{
			animationClips = new[]
			{
				new AnimationClip { name = "reload", length = 1.5f, layer = 2, eventFunction = "ReloadEnd" },
				new AnimationClip { name = "changeWeapon", length = 0.8f, layer = 2, state = "idle_pose(change_weapon)" },
				new AnimationClip { name = "damage", length = 0.6f, layer = 0, eventFunction = "EndDamageAnimation" },
			}
		});

		// The hero's model, and in it the rig: bones that become a ragdoll when the player dies.
		Transform model = Obj("Model", player.transform).transform;
		// Bones form a chain: hips 1 m above the model, then spine1, spine2 and head each 0.25 m
		// above the last, with the head at 1.75 m.
		Transform bone = model;
		foreach (collidersOnRig.bodyParts part in new[] { collidersOnRig.bodyParts.hips, collidersOnRig.bodyParts.spine1, collidersOnRig.bodyParts.spine2, collidersOnRig.bodyParts.head })
		{
			GameObject b = Obj(part == collidersOnRig.bodyParts.hips ? "Hips" : part.ToString(), bone, new Vector3(0f, bone == model ? 1f : 0.25f, 0f));
			b.layer = IgnoreRaycast;
			// The bone colliders start disabled.
			Sphere(b, 0.15f).enabled = false;
			// The current bone is copied for the lambda, which Add runs at once.
			Transform parentBone = bone;
			Add<collidersOnRig>(b, r => { r.bodyPart = part; r.parentRigi = parentBone; });
			bone = b.transform;
		}

		var weapons = new List<weaponInfo>();
		foreach (weaponType type in new[] { weaponType.Pistol, weaponType.Gun })
		{
			GameObject weaponModel = Obj(type.ToString(), player.transform, new Vector3(0.3f, 1.3f, 0.4f));
			// Only the pistol's model is active at the start.
			weaponModel.SetActive(type == weaponType.Pistol);
			var w = new weaponInfo { weapon = type, reloadSound = Clip(type + "_reload", 1.5f) };
			bool pistol = type == weaponType.Pistol;
			// Pistol: 12-round clip, 120 spare rounds, 25 damage, 0.4 s between shots, ready. Gun:
			// 30-round clip, no spare rounds, 20 damage, 0.1 s, not available.
			w.ammoMax = pistol ? 12 : 30;
			w.ammoTotal = pistol ? 120 : 0;
			w.damage = pistol ? 25 : 20;
			w.time = pistol ? 0.4f : 0.1f;
			w.status = pistol ? weaponStatus.Ready : weaponStatus.NotAvailable;
			// These weaponInfo fields may be private, so Set fills them by reflection.
			Set(w, "weaponGO", weaponModel);
			Set(w, "bulletStart", Obj("BulletStart", weaponModel.transform, new Vector3(0f, 0f, 0.3f)).transform);
			Set(w, "cartridge", Obj("Cartridge", weaponModel.transform).transform);
			Set(w, "shootSound", Clip(type + "_shot", 0.3f));
			weapons.Add(w);
		}

		// linksFromObjects gets the HUD that BuildHud made.
		Add<linksFromObjects>(player, l => l.uiController = ui);
		Add<shootScript>(player, s => s.weaponList = weapons);
		Add<healthScript>(player);
		Add<lookMove>(player);
		Add<characterAudioController>(player, a =>
		{
			a.noAmmoSound = Clip("no_ammo", 0.3f);
			a.lowHealthSound = Clip("low_health", 3f);
			a.getAidkitSound = Clip("get_aidkit", 1f);
			a.damagePlayer1Sound = Clip("damage_player1", 0.5f);
			a.damagePlayer2Sound = Clip("damage_player2", 0.5f);
			a.damagePlayer3Sound = Clip("damage_player3", 0.5f);
			a.getAmmo1Sound = Clip("get_ammo1", 0.5f);
			a.getAmmo2Sound = Clip("get_ammo2", 0.5f);
			a.gameOverSound = Clip("game_over", 6f);
			a.getBonusSound = Clip("get_bonus", 1f);
		});
		Add<randomGenSupp>(player, r => { r.lowRange = new Vector2(0f, 55f); r.hiRange = new Vector2(40f, 95f); });
		Add<statistics>(player);
		GameObject collidersTutorial = Obj("CollidersTutorial");
		// The tutorial colliders start inactive and are handed to the tutorial script.
		collidersTutorial.SetActive(false);
		Add<tutorial>(player, t => t.CollidersTutorial = collidersTutorial);

		// The camera starts at the same offset as ShootModeOffPos, 1.8 m up and 3 m behind the
		// player.
		GameObject cam = Obj("Main Camera", player.transform, new Vector3(0f, 1.8f, -3f));
		cam.tag = "MainCamera";
		Add<Camera>(cam);
		Add<cameraController>(cam, c => { c.ShootModeOffPos = new Vector3(0f, 1.8f, -3f); c.ShootModeOnPos = new Vector3(0.5f, 1.4f, -1.2f); });
		// Blur and overlay start disabled, so Show prints both as off.
		Add<BlurOptimized>(cam, b => b.enabled = false);
		Add<ScreenOverlay>(cam, o => o.enabled = false);
		return player;
	}
}
