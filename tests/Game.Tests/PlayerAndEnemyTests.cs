/*
 * Builds small engine objects by hand, with no scene, and calls their update methods directly,
 * frame by frame, instead of going through the host. The constructor creates a root manager, a
 * sound manager and a SoundsGame. MakePath and MakeEnemy create their object inactive, add the
 * components and children, set the fields and only then activate it, so the components start up
 * with everything in place. MakeEnemy records each death notification as text in the owner list.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

// Rules of BaseEnemy (through EnemyEurypterus), Movements and a pooled bullet on engine objects.
public class PlayerAndEnemyTests : GameTest
{
	public PlayerAndEnemyTests()
	{
		new GameObject("Root").AddComponent<RootGameManager>();
		new GameObject("Sound").AddComponent<SoundManager>();
		GameObject sfx = new GameObject("Sfx");
		// While the object is inactive, the component's start-up is held back until every
		// AudioClip field is filled.
		sfx.SetActive(false);
		SoundsGame sounds = sfx.AddComponent<SoundsGame>();
		// GetFields with no flags returns only public fields.
		foreach (FieldInfo f in typeof(SoundsGame).GetFields())
			if (f.FieldType == typeof(AudioClip)) f.SetValue(sounds, new AudioClip());
		sfx.SetActive(true);
	}

	static Transform Child(GameObject parent, string name, Vector3 pos)
	{
		Transform t = new GameObject(name).transform;
		t.parent = parent.transform;
		t.position = pos;
		return t;
	}

	static WaypointsManager MakePath(params Vector3[] points)
	{
		GameObject go = new GameObject("Path");
		// The waypoints are added first, so the manager sees all of them when the object becomes
		// active.
		go.SetActive(false);
		foreach (Vector3 v in points) Child(go, "wp", v).gameObject.AddComponent<Waypoint>();
		WaypointsManager path = go.AddComponent<WaypointsManager>();
		go.SetActive(true);
		return path;
	}

	static EnemyEurypterus MakeEnemy(List<string> owner, WaypointsManager path)
	{
		GameObject go = new GameObject("Eurypterus");
		go.SetActive(false);
		go.AddComponent<Movements>().initialSpeed = 30;
		go.AddComponent<Health>();
		EnemyEurypterus e = go.AddComponent<EnemyEurypterus>();
		e.renderMesh = Child(go, "Mesh", Vector3.zero);
		e.explosionAnimation = Child(go, "Explosion", Vector3.zero).gameObject.AddComponent<Animation>();
		e.scoreEnemy = 250;
		go.SetActive(true);
		// Each notification records whether it came from this enemy, its kill flag, its score and
		// whether it is still alive.
		e.setDelegateEnemyDead(x => owner.Add((x == e) + " killed=" + x.GetWasKilled() + " score=" + x.scoreEnemy + " alive=" + x.GetEnemyAlive()));
		e.AssignPath(path, 0);
		return e;
	}

	[Fact]
	public void EnemyKilledNotifiesItsOwnerOnceWithScoreAndEscapedOnesScoreNothing()
	{
		WaypointsManager path = MakePath(new Vector3(0, 0, 0), new Vector3(10, 0, 0), new Vector3(20, 0, 0));
		List<string> owner = new List<string>();
		EnemyEurypterus e = MakeEnemy(owner, path);

		e.ActivateEnemy();
		Assert.True(e.GetEnemyAlive());
		Assert.Equal(Vector3.zero, e.GetEnemyPosition());
		// Marking the enemy dead does not notify the owner yet.
		e.SetDeadEnemy();
		Assert.False(e.GetEnemyAlive());
		Assert.True(e.GetWasKilled());
		Assert.Empty(owner);

		e.RemoveDeadEnemy();
		e.RemoveDeadEnemy();
		e.PathCompleted(true);
		// Two removals and a completed path give exactly one notification.
		Assert.Equal(new[] { "True killed=True score=250 alive=False" }, owner);

		// Reused from the pool: it walks the path to its end and leaves without score.
		owner.Clear();
		e.ActivateEnemy();
		// Reused from the pool, the enemy gets at most 60 updates to walk the three waypoints. It
		// ends on the last one, with killed=False.
		for (int i = 0; i < 60 && e.GetEnemyAlive(); i++) e.UpdateEnemy();
		Assert.Equal(new[] { "True killed=False score=250 alive=False" }, owner);
		Assert.Equal(new Vector3(20, 0, 0), e.GetEnemyPosition());
	}

	[Fact]
	public void MovementsFollowsThePathAppliesWaypointFlagsAndSaysWhenItEnds()
	{
		// The legs are 3 + 3 + 3 = 9 units. Waypoint 1 fires and pauses for 0.5 s.
		WaypointsManager path = MakePath(new Vector3(0, 0, 0), new Vector3(3, 0, 0), new Vector3(3, 0, 3), new Vector3(6, 0, 3));
		Waypoint wp1 = path.GetWaypointByID(1).GetComponent<Waypoint>();
		wp1.canFire = true;
		wp1.pause = true;
		wp1.pausedTime = 0.5f;
		Transform mesh = Child(new GameObject("Walker"), "Mesh", Vector3.zero);
		Transform tr = mesh.parent;
		Movements m = tr.gameObject.AddComponent<Movements>();
		m.initialSpeed = 6;
		m.SetMovementValues(path, Quaternion.identity);
		m.ResetValues();
		Assert.Equal(4, m.wayPointCount);

		List<string> said = new List<string>();
		m.EvntShootProcess += () => said.Add("shoot@" + m.currentWaypoint);
		m.EvntChangeAnimationIdle += () => said.Add("idle");
		m.EvntChangeAnimationWalk += () => said.Add("walk");
		m.EvntPathCompleted += end => said.Add("end " + end);

		// 9 units at 6 u/s is 1.5 s plus the 0.5 s pause: 60 frames; it stays done afterwards.
		int frames = 0;
		while (!said.Contains("end True") && frames < 200) { m.UpdateMovements(tr.position, tr, mesh); frames++; }
		for (int i = 0; i < 30; i++) m.UpdateMovements(tr.position, tr, mesh);

		Assert.Equal(new[] { "shoot@1", "idle", "walk", "end True" }, said);
		// 60 frames for 2 s means each update counts as a thirtieth of a second; the range allows
		// a few frames either way.
		Assert.InRange(frames, 58, 64);
		Assert.Equal(3, m.currentWaypoint);
		Assert.Equal(new Vector3(6, 0, 3), tr.position);

		m.ResetValues();
		Assert.Equal(0, m.currentWaypoint);
		// The reset returns to waypoint 0 and sets the speed back to initialSpeed.
		Assert.Equal(6f, m.movementSpeed);

		// a path whose end keeps its enemy (a boss's) is flown again from waypoint 1, without end
		m.destroyAtEndPath = false;
		said.Clear();
		for (int i = 0; i < 150; i++) m.UpdateMovements(tr.position, tr, mesh);
		Assert.Equal(new[] { "shoot@1", "idle", "walk", "shoot@1", "idle", "walk" }, said);
	}

	[Fact]
	public void A_bullet_freed_while_its_hit_waits_keeps_its_next_shot()
	{
		GameObject go = new GameObject("Bullet");
		Child(go, "shot", Vector3.zero);
		BulletObject b = new BulletObject { lifeTime = 0.05f, speed = 1, BulletType = _BulletTypes._acidEnemy };
		b.InitBullet(go);
		int freed = 0;
		b.EvntBulletDead += id => freed++;
		b.ShootBullet(Vector3.zero, Quaternion.identity, 0);
		// a hit frees it 0.15 s later, but its life ends first
		b.BulletDeadDelayed(Vector3.zero);
		// With a 0.05 s lifetime, three updates end the bullet's life before the delayed hit
		// fires.
		for (int i = 0; i < 3; i++) b.UpdateBullet();
		Assert.True(b.isBulletReadyToShoot());
		b.ShootBullet(Vector3.zero, Quaternion.identity, 0);
		for (int i = 0; i < 6; i++) TimerManager.UpdateTimers();
		Assert.True(b.GetBulletAlive());
		// The delayed free does not kill the new shot: the bullet stays alive and was freed only
		// once.
		Assert.Equal(1, freed);
	}
}
