/*
 * Supplies, under resource paths, what the game loads beyond its data files. This covers twelve
 * 960×640 level textures, one enemy prefab per Enemies row, one bullet prefab per Bullets name,
 * six tiles for each of three worlds plus W2_Rotate, and a bullet-case template with no path.
 * Register hands each builder to EngineLoop.BuildPrefab as a lambda. Enemy assembles a root from
 * its class, then adds shared children and the class's Parts rows. Tile lays out ground, walker
 * paths and object markers. Clip caches AudioClips by name across the menu and game scenes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>What Resources.Load asks for besides the data files: level pictures and the prefabs of enemies, bullets and
/// level tiles, under the names the data files use.</summary>
public static class Prefabs
{
	static readonly Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();

	/// <summary>One AudioClip per name for every scene (the menu music is faded out by the game scene).</summary>
	public static AudioClip Clip(string name, float length = 1f)
	{
		// The first call for a name fixes its length; later calls return that clip whatever length
		// they pass. For example, Clip("menuMusic", 120) followed by Clip("menuMusic") returns the
		// 120 s clip.
		if (!clips.TryGetValue(name, out AudioClip c)) clips[name] = c = new AudioClip { name = name, length = length };
		return c;
	}

	// name, class, bullet type, boss
	static readonly string[] Enemies = {
		"DragonFly        EnemyDragonFly      _enemyBullet",
		"DragonFly3Way    EnemyDragonFly      _3wayBullet",
		"Eurypterus       EnemyEurypterus     _enemyBullet",
		"EurypterusSpray  EnemyEurypterus     _3wayBulletSpray",
		"EurypterusSlide  EnemyEurypterus     _slideBullet",
		"EurypterusCircle EnemyEurypterus     _circleBullet",
		"FighterGroup     EnemiesInGroup      _enemyBullet",
		"SemiBoss         EnemyDragonFly      _enemySemiBossBullet boss",
		"BossDragonFly    EnemyDragonFly      _3wayBulletBoss boss",
		"BossEurypterus   EnemyEurypterus     _enemyBossBullet boss",
		"BossManta        EnemyDragonFly      _3wayManta boss",
		"BossShower       EnemyEurypterus     _showerBulletHell boss",
		"Turret           EnemyGroundTurret   _enemyGroundBullet",
		"Turret3Way       EnemyGroundTurret   _3wayBulletTurret",
		"TurretSpray      EnemyGroundTurret   _3wayBulletTurretSpray",
		"AlienPod         EnemyGroundTurret   _acidEnemy",
		"BrainBug         EnemyGroundTurret   _acidEnemy2",
		"Walker           EnemyGround         _enemyGroundBullet",
		"WalkerAcid       EnemyGround         _acidEnemy",
		"Fish             EnemyFish           _acidEnemy2",
		"SandWorm         EnemyWorm           _enemyGroundBullet boss",
		"BrainBugBoss     EnemyBrainBugBoss   _bombBrainBug boss",
		"SmallTentacle    EnemyFinalTentacles _acidEnemy2",
		"BigTentacle      EnemyFinalTentacles _acidEnemy2 boss" };

	// the parts each class's inspector holds ("@" = the enemy's root)
	static readonly Dictionary<string, string[]> Parts = new Dictionary<string, string[]> {
		{ "EnemyDragonFly", new[] { "Muzzle @ 0 0 Renderer MuzzleFlash=muzzleFlash", "HealthBody @ 0 0 Health=healthBody",
			"HealthWings1 @ 0 0 Health=healthPartWings1", "HealthWings2 @ 0 0 Health=healthPartWings2",
			"Explosion @ 0 0 Animation=explosionAnimation", "HitBody @ 0 0", "HitWing1 @ 0 0", "HitWing2 @ 0 0", "Body @ 0 0 Renderer =body",
			"BodyPart1 @ 0 0 Renderer =bodyPart1", "BodyPart2 @ 0 0 Renderer =bodyPart2", "BodyTail @ 0 0 Renderer =bodyTail" } },
		{ "EnemyEurypterus", new[] { "Muzzle1 @ 0 0 Renderer MuzzleFlash=muzzleFlash1", "Muzzle2 @ 0 0 Renderer MuzzleFlash=muzzleFlash2",
			"Explosion @ 0 0 Animation=explosionAnimation", "ShootingPoint2 @ 0 0 Transform=ShootingPoint2", "BodyMesh @ 0 0 Renderer =bodyMesh",
			"ShootingPoint3 @ 0 0 Transform=ShootingPoint3", "ShootingPoint4 @ 0 0 Transform=ShootingPoint4" } },
		{ "EnemyGround", new[] { "Muzzle @ 0 0 Renderer MuzzleFlash=muzzleFlash", "Turret @ 0 1 Transform=turretGun" } },
		{ "EnemyGroundTurret", new[] { "Muzzle @ 0 0 Renderer MuzzleFlash=muzzleFlash", "Turret @ 0 1 Transform=turretGun" } },
		{ "EnemyBrainBugBoss", new[] { "GreenShips @ 0 2 PrimaryShoot=secondaryShoot", "ShootingPoint2 @ 0 2 Transform=ShootingPoint2" } },
		{ "EnemiesInGroup", new[] { "Ship0 @ 0 0 Renderer EnemyGroupped Health", "Ship1 @ -2 0 Renderer EnemyGroupped Health",
			"Ship2 @ 2 0 Renderer EnemyGroupped Health" } } };

	/// <summary>
	/// Each name becomes a prefab at Prefabs/Bullets/NAME, built by Bullet.
	/// </summary>
	static readonly string[] Bullets = { "BulletMachineGun", "BulletPlayer3Way", "BulletPlayer3Way1", "Missile", "BulletEnemy", "Bullet3Way",
		"Bullet3WayTurret", "Bullet3WayTurretSpray", "Bullet3WaySpray", "BulletCircle", "BulletSlide", "BulletShower", "BulletBoss",
		"Bullet3WayBoss", "BulletGround", "BulletAcid", "BulletAcid2", "Bullet3WayManta", "BulletSemiBoss", "BombWorm", "GreenShip",
		"BombBrainBug", "BulletSpritePlayer", "BulletSpritePlayer3Way", "BulletSpritePlayer3Way1" };

	/// <summary>The shell case BulletRootManager.bulletCasePrefab points at (a template, not in Resources).</summary>
	public static GameObject BulletCase { get; private set; }

	public static void Register()
	{
		// Emptying the cache on each registration means clips are not carried over from an earlier
		// boot.
		clips.Clear();
		BulletCase = EngineLoop.BuildPrefab(null, () => { var c = new GameObject("BulletCase"); c.AddComponent<Renderer>(); return c; });
		for (int i = 1; i <= 12; i++) EngineLoop.RegisterResource("UITextures/level" + i, new Texture2D(960, 640) { name = "level" + i });
		foreach (string row in Enemies)
		{
			string[] p = row.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			// Columns are split on whitespace. Any fourth token marks a boss, because only
			// p.Length > 3 is tested.
			EngineLoop.BuildPrefab("Prefabs/Enemies/" + p[0], () => Enemy(p[0], p[1], p[2], p.Length > 3));
		}
		foreach (string n in Bullets) EngineLoop.BuildPrefab("Prefabs/Bullets/" + n, () => Bullet(n));
		// Three worlds × six tiles gives 18 paths such as Prefabs/LevelTiles/W2_TileB. Only each
		// world's Boss tile receives the world number that adds boss markers.
		for (int w = 1; w <= 3; w++)
			foreach (string t in new[] { "Start1", "Start2", "TileA", "TileB", "TileC", "Boss" })
			{
				string n = "W" + w + "_" + t;
				EngineLoop.BuildPrefab("Prefabs/LevelTiles/" + n, () => Tile(n, t == "Boss" ? w : 0));
			}
		EngineLoop.BuildPrefab("Prefabs/LevelTiles/W2_Rotate", () => Tile("W2_Rotate", 0));
	}

	/// <summary>
	/// Builds one enemy: an optional Movements, the class component found by name, Health,
	/// PrimaryShoot, then Mesh, ShootingPoint and Shadow children, the class's Parts rows and
	/// class-specific extras. Example: "DragonFly" gets Movements with destroyAtEndPath true.
	/// "BossManta" and "Walker" get false, while "SemiBoss" gets true because its name does not
	/// start with "Boss".
	/// </summary>
	static GameObject Enemy(string name, string cls, string bullet, bool boss)
	{
		var b = new SceneBuilder();
		GameObject root = b.Obj(name);
		if (cls == "EnemyDragonFly" || cls == "EnemyEurypterus" || cls == "EnemyGround" || cls == "EnemiesInGroup")
			// (a flyer at its path's end is hidden by its PathCompleted; a level's boss and a walker go round their path again)
			root.AddComponent<Movements>().destroyAtEndPath = cls != "EnemyGround" && !name.StartsWith("Boss");
		var e = (BaseEnemy)root.AddComponent(SceneBuilder.FindType(cls));
		root.AddComponent<Health>();
		// The bullet column must match a _BulletTypes member exactly, or Enum.Parse throws.
		root.AddComponent<PrimaryShoot>().bulletType = (_BulletTypes)Enum.Parse(typeof(_BulletTypes), bullet);
		e.isBoss = boss;
		b.target = e;
		b.Build("Mesh @ 0 0 Renderer".Replace("@", name), ("ShootingPoint @ 0 1".Replace("@", name)), "Shadow @ 0 -5 Renderer AdjustShadowEnemies=shadowEnemiesScript".Replace("@", name));
		e.renderMesh = b["Mesh"].transform;
		e.ShootingPoint = b["ShootingPoint"].transform;
		// A yaw of −90° turns the point's forward axis from +z to −x, against the player's +x
		// fire.
		e.ShootingPoint.localRotation = Quaternion.Euler(0, -90, 0);
		e.shadowEnemiesScript.tr = b["Shadow"].transform;
		// "@" in each Parts row becomes the enemy's name, the root's name, so those parts hang off
		// the root.
		if (Parts.TryGetValue(cls, out string[] parts)) b.Build(Array.ConvertAll(parts, l => l.Replace("@", name)));
		if (e is EnemyDragonFly d)
		{
			d.hitpointsBody = new[] { b["HitBody"] };
			d.hitpointsWing1 = new[] { b["HitWing1"] };
			d.hitpointsWing2 = new[] { b["HitWing2"] };
			// The two wing hit points sit 1.2 units either side of the body on x.
			b["HitWing1"].transform.localPosition = new Vector3(-1.2f, 0, 0);
			b["HitWing2"].transform.localPosition = new Vector3(1.2f, 0, 0);
		}
		else if (e is EnemyEurypterus u)
		{
			// The side shooting points are yawed 30° either way, so shots fan out from the main
			// point.
			u.ShootingPoint3.localRotation = Quaternion.Euler(0, 30, 0);
			u.ShootingPoint4.localRotation = Quaternion.Euler(0, -30, 0);
		}
		else if (e is EnemyBrainBugBoss bb) bb.secondaryShoot.bulletType = _BulletTypes._greenShip;
		else if (e is EnemyWorm worm)
			for (int i = 0; i < 4; i++)
			{
				// The four worm segments trail behind the head at z −2, −4, −6 and −8, each with
				// its own PrimaryShoot firing worm bombs.
				GameObject s = b.Obj("Segment" + i, root, 0, 0, -2 * (i + 1));
				s.AddComponent<Renderer>();
				s.AddComponent<WormSegment>().secondaryShoot = s.AddComponent<PrimaryShoot>();
				s.GetComponent<PrimaryShoot>().bulletType = _BulletTypes._bombWorm;
				worm.childEnemies.Add(s.GetComponent<WormSegment>());
			}
		else if (e is EnemyFinalTentacles t)
			for (int i = 0; i < 3; i++)
			{
				// The three tentacle heads sit at y 2 and z −3, 0 and 3, each with its own Health
				// and muzzle flash.
				GameObject h = b.Obj("Head" + i, root, 0, 2, 3 * (i - 1));
				var g = h.AddComponent<EnemyFinalTentaclesGroupped>();
				h.AddComponent<Health>();
				g.muzzleFlash = b.Obj("Muzzle", h).AddComponent<MuzzleFlash>();
				t.childEnemies.Add(g);
			}
		// The loop includes inactive children, so parts, grouped ships and heads all get 300
		// health on a boss and 30 otherwise.
		foreach (Health h in root.GetComponentsInChildren<Health>(true)) h.health = boss ? 300 : 30;
		SceneBuilder.FillBlanks(root, "ShootingPoint2", "ShootingPoint3");
		return root;
	}

	// child "shot"; missiles, bombs and green ships an AnimatedMesh; bombs and green ships "Hit" and "Explosion/planeExplosion"
	static GameObject Bullet(string name)
	{
		var b = new SceneBuilder();
		GameObject root = b.Obj(name);
		// Every bullet gets a rendered "shot" child; the extras below go only to the named kinds.
		b.Build("shot @ 0 0 Renderer".Replace("@", name));
		if (name == "Missile") b.Build("AnimatedMesh @ 0 0 Animation".Replace("@", name));
		if (name == "BombWorm" || name == "BombBrainBug" || name == "GreenShip")
			b.Build("AnimatedMesh @ 0 0 Animation".Replace("@", name), "Hit @ 0 0 ParticleSystem".Replace("@", name), "Explosion @ 0 0".Replace("@", name), "planeExplosion Explosion 0 0 Renderer AnimationFrames");
		return root;
	}

	// a 100-unit tile: Terrain ground, enemy markers of every kind (a level without names for a kind skips them),
	// walker paths, and on a boss tile (world w) the boss markers (tile-local = fixed world point) and the worm's holes;
	// level 12's small tentacles sit 22 units back, on screen where the boss tile stops (x 26 to 29, less its slowdown)
	static GameObject Tile(string name, int bossWorld)
	{
		// Every tile gets the same ground, walker paths and markers; bossWorld 1, 2 or 3 adds that
		// world's boss markers, and 0 adds none.
		var b = new SceneBuilder();
		GameObject root = b.Obj(name);
		b.Build(Array.ConvertAll(new[] {
			"Ground @ 0 -0.5 Renderer BoxCollider",
			"WalkPath0 @ 0 0 WaypointsManager", "WP0a WalkPath0 5 0", "WP0b WalkPath0 2 0", "WP0c WalkPath0 -15 0",
			"WalkPath1 @ 0 0 WaypointsManager", "WP1a WalkPath1 35 0", "WP1b WalkPath1 32 0", "WP1c WalkPath1 15 0" }, l => l.Replace("@", name)));
		b["Ground"].layer = LayerMask.NameToLayer("Terrain");
		// A 100 by 60 ground box on the Terrain layer, 1 unit thick.
		b.Get<BoxCollider>("Ground").size = new Vector3(100, 1, 60);
		// After these shifts, WalkPath0 runs through (5, −14), (2, −14) and (−15, −14), and
		// WalkPath1 through (35, 8), (32, 8) and (15, 8). The two _enemy markers below start on
		// each path's first point.
		foreach (string w in new[] { "WP0a", "WP0b", "WP0c" }) b[w].transform.localPosition += new Vector3(0, 0, -14);
		foreach (string w in new[] { "WP1a", "WP1b", "WP1c" }) b[w].transform.localPosition += new Vector3(0, 0, 8);
		// a walker fires on its middle waypoint, as the flyers do on theirs
		foreach (string w in new[] { "WP0a", "WP0b", "WP0c", "WP1a", "WP1b", "WP1c" }) b[w].AddComponent<Waypoint>().canFire = w.EndsWith("b");
		Marker(b, root, _GroundObjectTargets._Turret, 0, 20, -10);
		Marker(b, root, _GroundObjectTargets._Turret, 1, -25, 12);
		Marker(b, root, _GroundObjectTargets._enemy, 0, 5, -14).assignedPathWP = b.Get<WaypointsManager>("WalkPath0");
		Marker(b, root, _GroundObjectTargets._enemy, 1, 35, 8).assignedPathWP = b.Get<WaypointsManager>("WalkPath1");
		Marker(b, root, _GroundObjectTargets._enemyWater, 0, -10, 15);
		Marker(b, root, _GroundObjectTargets._Pods, 0, 10, 0);
		Marker(b, root, _GroundObjectTargets._brainBug, 0, -35, -5);
		if (bossWorld == 1)
		{
			Marker(b, root, _GroundObjectTargets._sandWorm, 2, 2, 0);
			// Three holes sit at x −6, 0 and 6, alternating z −8, 8, −8, with tileID 0, 1 and 2.
			for (int i = 0; i < 3; i++) b.Obj("Hole" + i, root, -6 + 6 * i, 0, i == 1 ? 8 : -8).AddComponent<HoleID>().tileID = i;
		}
		if (bossWorld == 2) Marker(b, root, _GroundObjectTargets._brainBugBoss, 1, 2, 0);
		if (bossWorld == 3)
		{
			Marker(b, root, _GroundObjectTargets._bigTentacle, 2, 2, 0);
			Marker(b, root, _GroundObjectTargets._smallTentacle, 1, -22, 10);
			Marker(b, root, _GroundObjectTargets._smallTentacle, 1, -22, -10);
		}
		SceneBuilder.FillBlanks(root);
		return root;
	}

	static ObjectMarker Marker(SceneBuilder b, GameObject tile, _GroundObjectTargets type, int id, float x, float z)
	{
		// Marker objects are named type_id, for example "_Turret_1" for the second turret marker.
		var m = b.Obj(type + "_" + id, tile, x, 0, z).AddComponent<ObjectMarker>();
		m.thisTargetType = type;
		m.objectTileID = id;
		return m;
	}
}
