/*
 * Tower behaviour tests on a level rebuilt by Level.New for each test. Targets are enemies kept
 * out of the enemy list so they stand still, and Aimed gives a tower a projectile, a fire rate of
 * 0 and damage 3. Each test steps the loop and checks turret turning, firing, spawned projectiles
 * and their fitted values, support effects, material changes, death and cleanup. Static
 * GameManager options changed by a test last only until the next Level.New.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class TowerTests
{
	/// <summary>
	/// xUnit runs this once per test, so every test starts with empty tower and missile lists and
	/// the default options.
	/// </summary>
	GameLogic gl = Level.New();

	//An enemy that stands still: it is not in the enemy list
	Transform Target(Vector3 at)
	{
		Transform t = Program.Enemy(gl, "Enemy", at, null).transform;
		// Clearing the whole list also drops earlier targets, so every Target in a test stands
		// still. The enemy can still be shot and damaged.
		gl.enemyList.Clear();
		return t;
	}

	TowerLogic Aimed(string name, string kind, Vector3 at, Component projectile)
	{
		TowerLogic t = Program.Tower(gl, name, at);
		t._myProjectileName = kind;
		t._myProjectile = projectile.transform;
		// A fire rate of 0 lets the tower shoot on every step that has a target. The mega
		// lightning test relies on this when it counts 2 shots per step.
		t._fireRate = 0;
		// Damage 3 is the base that the mega and difficulty cases are checked against.
		t._damage = 3;
		return t;
	}

	[Fact]
	public void ADestroyedTowerLeavesTheListAndTheNextIsStillHandledInTheSameStep()
	{
		TowerLogic first = Program.Tower(gl, "Wall", Vector3.zero), next = Program.Tower(gl, "Wall", new Vector3(20, 0, 0));
		Object.Destroy(first.gameObject);
		Loop.Step();
		Assert.Single(gl.towerList);
		// The tower after the destroyed one must have its counter advanced by exactly one frame's
		// time in that same step.
		Assert.Equal(Time.deltaTime, next.shootCounter);
	}

	[Fact]
	public void UnderFiveHealthTheIssueIndicatorBlinks()
	{
		TowerLogic weak = Program.Tower(gl, "Wall", Vector3.zero), healthy = Program.Tower(gl, "Wall", new Vector3(20, 0, 0));
		weak.myHealthValue = 4;
		int flips = 0;
		for (int i = 0; i < 60; i++)
		{
			bool flasher = gl.issueFlasher, was = weak.myIssueIndicator.active;
			Loop.Step();
			Assert.Equal(flasher, weak.myIssueIndicator.active);
			Assert.False(healthy.myIssueIndicator.active);
			// Step 0 is not counted, because the indicator may switch on then. Over the remaining
			// 59 steps it must follow gl.issueFlasher and change exactly twice, while the healthy
			// tower's indicator stays off.
			if (i > 0 && was != weak.myIssueIndicator.active) flips++;
		}
		Assert.Equal(2, flips);
	}

	[Fact]
	public void ASelectedLightningTowerShowsItselfAndTakesTheCameraUntilDeselected()
	{
		TowerLogic t = Program.Tower(gl, "Lightning", Vector3.zero);
		t.radius_object = Program.Child("selection", t.transform, Vector3.zero).transform;
		gl.povCamera = new GameObject("camera").transform;
		gl.mySelectedItem = t.transform;
		Loop.Step();
		Assert.True(t.mySelection.active && t.radius_object.gameObject.active);
		Assert.Same(t._myShootFrom, gl.povCamera.parent);
		// The camera is parented to the shoot-from transform at local (0, 0.2, 0.5) and is
		// unparented again on deselection.
		Assert.Equal(new Vector3(0, 0.2f, 0.5f), gl.povCamera.localPosition);
		gl.mySelectedItem = null;
		Loop.Step();
		Assert.False(t.mySelection.active || t.radius_object.gameObject.active);
		Assert.Null(gl.povCamera.parent);
	}

	[Fact]
	public void FreezeThenShieldDrainAndShowTheirMaterials()
	{
		TowerLogic t = Program.Tower(gl, "Wall", Vector3.zero);
		Renderer body = t.renderer;
		t._myTurretRenderer = t._myTurret.gameObject.AddComponent<Renderer>();
		t.myNormalMaterial = new Material();
		t.myFrozenMaterial = new Material();
		t.myShieldedMaterial = new Material();
		t.freezeAmount = 0.1f;
		t.amShielded = true;
		t.shieldAmount = 0.2f;
		Loop.Step();
		// A freeze of 0.1 shows the frozen material on both body and turret, even while the tower
		// is shielded.
		Assert.Same(t.myFrozenMaterial, body.material);
		Assert.Same(t.myFrozenMaterial, t._myTurretRenderer.material);
		Loop.Run(0.12f);
		// The freeze is over within 0.12 s, after which the turret shows the shield. The 0.2
		// shield is then gone within 0.24 s in total, and the body goes back to normal.
		Assert.Same(t.myShieldedMaterial, t._myTurretRenderer.material);
		Assert.True(t.amShielded);
		Loop.Run(0.12f);
		Assert.False(t.amShielded);
		Assert.Equal(0, t.shieldAmount);
		Assert.Same(t.myNormalMaterial, body.material);
	}

	[Fact]
	public void ATowerWithNoHealthDiesUnlessFrozenAndTheTowersAreCollectedASecondLater()
	{
		TowerLogic dying = Program.Tower(gl, "Wall", Vector3.zero), frozen = Program.Tower(gl, "Wall", new Vector3(20, 0, 0));
		dying.myHealthSprite = new Sprite();
		SpriteManager sm = Level.Sprites(dying.myHealthSprite);
		dying.myScorchParent = new GameObject("scorches").transform;
		new GameObject("rock") { tag = "map_element" };
		dying._health = frozen._health = 0;
		frozen.freezeAmount = 5;
		Loop.Step();
		Assert.False(dying);
		// A frozen tower survives zero health, so only one tower is counted.
		Assert.True(frozen);
		Assert.Equal(1, gl.numTowers);
		Assert.Empty(sm.sprites);
		Transform scorch = GameObject.Find("scorch(Clone)").transform;
		// The scorch is placed at y 0.02 under the dying tower's scorch parent.
		Assert.Equal(0.02f, scorch.position.y);
		Assert.Same(dying.myScorchParent, scorch.parent);
		Assert.Equal(1, Level.Count("explosion(Clone)"));
		Assert.Null(gl.tws);
		Loop.Run(1);
		// gl.tws stays null in the death step and is filled a second later with the surviving
		// tower and then the map_element object, in that order.
		Assert.Equal(new[] { frozen.gameObject, GameObject.Find("rock") }, gl.tws);
	}

	[Fact]
	public void AnAimedTowerTurnsToItsTargetAndFiresRegisteredMissilesWithSoundAndBlast()
	{
		Transform enemy = Target(new Vector3(-3, 0, 0));
		TowerLogic t = Aimed("Missile", "missile", Vector3.zero, Program.Missile());
		t._radius = 4;
		t.mzBlast = Program.Prefab("blast").transform;
		t.myShootAudio = new AudioClip();
		AudioSource audio = t.gameObject.AddComponent<AudioSource>();
		Loop.Step();
		// No shot is fired in the first step.
		Assert.Equal(0, t._shots);
		Loop.Run(1);
		Assert.True(t._shots > 0);
		Assert.Equal(t._shots, gl.tmissileList.Count);
		MissileLogic m = ((tmissile)gl.tmissileList[0]).tmLogic;
		// Each missile copies the tower's damage, its radius of 4 (which reaches the enemy at 3)
		// and its target mask, and every shot adds one list entry and one blast.
		Assert.Equal((3f, 4f, enemy, t, t.targetMask.value), (m.myDamage, m.myRadius, m.myTarget, m.myOwner, m.myLayerMask.value));
		Assert.True(audio.isPlaying);
		Assert.Same(t.myShootAudio, audio.clip);
		Assert.Equal(t._shots, Level.Count("blast(Clone)"));
	}

	[Fact]
	public void NoBlastAtALowFrameRateWithEffectsOnAndNoSoundWithSoundOff()
	{
		Target(new Vector3(0, 0, 3));
		TowerLogic t = Aimed("Missile", "missile", Vector3.zero, Program.Missile());
		t.mzBlast = Program.Prefab("blast").transform;
		t.myShootAudio = new AudioClip();
		AudioSource audio = t.gameObject.AddComponent<AudioSource>();
		GameManager.fps_threshold = 60;
		GameManager.opt_sfx = false;
		Loop.Run(0.5f);
		Assert.True(t._shots > 0);
		// With the frame rate below the threshold of 60 and effects on, no blast spawns, and with
		// sound off no audio plays.
		Assert.Equal(0, Level.Count("blast(Clone)"));
		Assert.False(audio.isPlaying);
		GameManager.opt_visualfx = false;
		Loop.Step();
		// With visual effects off, a single step spawns exactly one blast.
		Assert.Equal(1, Level.Count("blast(Clone)"));
	}

	[Fact]
	public void EachProjectileIsFittedToItsTower()
	{
		Transform enemy = Target(new Vector3(0, 0, 2.5f));
		// At difficulty 2 the megas come out as: missile 6 damage and 6 radius, shell 6 damage and
		// speed 10, flame 12 damage and 3 radius. The laser, not a mega, keeps 3 and 3.
		GameManager.gameDifficulty = 2;
		TowerLogic crazy = Aimed("Missile", "missile", new Vector3(-2, 0, 0), Program.Missile());
		crazy._myProjectileCrazy = Program.Missile().transform;
		crazy._myProjectileCrazy.name = "crazy";
		crazy._myProjectileMega = Program.Missile().transform;
		crazy.megaTower = true;
		TowerLogic shell = Aimed("Mortar", "shell", new Vector3(-1, 0, 0), Program.Body<ProjectileLogic>(Program.Prefab("shell"), 0, 0.1f));
		shell.megaTower = true;
		TowerLogic flame = Aimed("Flamer", "flame", Vector3.zero, Program.Prefab("flame").AddComponent<FlameLogic>());
		flame.megaTower = true;
		TowerLogic laser = Aimed("Laser", "laser", new Vector3(1, 0, 0), Program.Prefab("laser").AddComponent<LaserLogic>());
		TowerLogic freeze = Aimed("Freezer", "freeze", new Vector3(2, 0, 0), Program.Prefab("frost").AddComponent<FreezeLogic>());
		Loop.Run(1);

		MissileLogic m = Level.All<MissileLogic>().First();
		// Every missile in the scene is a copy of the crazy projectile, not of the plain one.
		Assert.Equal(Level.All<MissileLogic>().Length, Level.Count("crazy(Clone)"));
		Assert.Equal((6f, 6f), (m.myDamage, m.myRadius));
		ProjectileLogic s = Level.All<ProjectileLogic>().First();
		Assert.Equal((6f, shell), (s.myDamage, s.myOwner));
		Assert.Equal(10, Level.Speed(s.rigidbody), 3);
		FlameLogic f = Level.All<FlameLogic>().First();
		Assert.Equal((12f, 3f, enemy, flame._myShootFrom, flame), (f.myDamage, f.myRadius, f.myTarget, f.myShootFrom, f.myOwner));
		// The flame is parented to its tower's shoot-from transform.
		Assert.Same(flame._myShootFrom, f.transform.parent);
		LaserLogic l = Level.All<LaserLogic>().First();
		Assert.Equal((3f, 3f, enemy, laser._myShootFrom, laser), (l.myDamage, l.myRadius, l.myTarget, l.myShootFrom, l.myOwner));
		Assert.Same(freeze, Level.All<FreezeLogic>().First().myOwner);
	}

	[Fact]
	public void AGunnerDamagesItsEnemyAndSpawnsNothing()
	{
		GameObject enemy = Target(new Vector3(0, 0, 3)).gameObject;
		TowerLogic g = Program.Tower(gl, "Gunner", Vector3.zero);
		g._fireRate = 0.1f;
		Loop.Run(0.5f);
		Assert.True(g._shots > 0);
		// With no projectile, each gunner shot takes 1 from the enemy's 10 health.
		Assert.Equal((float)(10 - g._shots), enemy.GetComponent<EnemyLogic>().myHealth);
		Loop.Run(2);
		Assert.False(enemy);
	}

	[Fact]
	public void AMegaLightningTowerSendsABoltToEachTargetWithDoubleRadiusAndDamage()
	{
		Transform[] enemies = { Target(new Vector3(0, 0, -2)), Target(new Vector3(2, 0, 0)) };
		// This enemy at x 9 must get no bolt.
		Target(new Vector3(9, 0, 0));
		TowerLogic t = Aimed("Lightning", null, Vector3.zero, Program.Prefab("bolt").AddComponent<LightningLogic>());
		t._myProjectileMega = t._myProjectile;
		t.megaTower = true;
		t.mzLight = t.gameObject.AddComponent<Light>();
		Loop.Step();
		LightningLogic[] bolts = Level.All<LightningLogic>();
		Assert.Equal(enemies, bolts.Select(b => b.myTarget).OrderBy(e => e.position.x));
		Assert.All(bolts, b => Assert.Equal((6f, 6f, t), (b.myRadius, b.myDamage, b.myOwner)));
		// A mega tower with two targets counts one shot per bolt.
		Assert.Equal(2, t._shots);
		Assert.True(t.mzLight.enabled);
		t._fireRate = 1;
		Loop.Step();
		// At fire rate 1 the next step does not fire, and the muzzle light turns off.
		Assert.False(t.mzLight.enabled);
		t.mzLight = null;
		t._fireRate = 0;
		Loop.Step();
		// With no light set and fire rate back at 0, the tower still fires: 2 more bolts, 4 in
		// all.
		Assert.Equal(4, t._shots);
	}

	[Fact]
	public void SupportTowersServeTheTowersNearThem()
	{
		TowerLogic[] support = new[] { "Anti Freeze", "Health", "Nuclear Energy", "Booster", "Radar" }.Select((n, i) => Program.Tower(gl, n, new Vector3(20 * i, 0, 0))).ToArray();
		// Each support tower is 20 apart from the next and has a wall 2 to its right.
		TowerLogic[] near = support.Select(s => Program.Tower(gl, "Wall", s.transform.position + new Vector3(2, 0, 0))).ToArray();
		near[0].freezeAmount = 5;
		near[1]._health = 3;
		support[3].boostAmount = 0.5f;
		support[4]._myProjectile = Program.Prefab("fighter").transform;
		Loop.Run(1.02f);
		Assert.Equal(0, near[0].freezeAmount);
		Assert.Equal((7f, 7f), (near[1]._health, near[1].myHealthValue));
		Assert.True(near[2].amShielded);
		Assert.Equal(2, near[2].shieldAmount, 1);
		// 1.52 is the 1.02 s run plus the booster's 0.5.
		Assert.Equal(1.52f, near[3].shootCounter, 3);
		Assert.Equal(18 * 1.02f, support[3]._myTurret.localEulerAngles.y, 2);
		// The turrets turn at 18°/s for the booster and 25°/s for the radar, to 2 decimals.
		Assert.Equal(25 * 1.02f, support[4]._myTurret.localEulerAngles.y, 2);
		Assert.Equal(1, Level.Count("fighter(Clone)"));
		Loop.Run(1.02f);
		// After the second run the healed wall reaches 10.
		Assert.Equal(10, near[1]._health);
	}

	[Fact]
	public void TowerMissilesHomeRetargetInTheSameStepAndChaseBombersDown()
	{
		MissileLogic m = (MissileLogic)Object.Instantiate(Program.Missile(), Vector3.zero, Quaternion.identity);
		gl.tmissileList.Add(new tmissile { tmLogic = Level.Dead(m) });
		gl.tmissileList.Add(new tmissile { tmLogic = m });
		Level.HomesAndRetargets(m, Target(new Vector3(0, 0, 5)), Target(new Vector3(5, 0, 0)));
		Assert.Empty(gl.tmissileList);
		m = (MissileLogic)Object.Instantiate(Program.Missile(), new Vector3(0, 0.8f, 0), Quaternion.identity);
		gl.tmissileList.Add(new tmissile { tmLogic = m });
		// A bomber target below ground draws the missile down from y 0.8 to under 0.6 within 0.3
		// s.
		m.myTarget = Target(new Vector3(0, -5, 3));
		m.myTarget.gameObject.tag = "bomber";
		Loop.Run(0.3f);
		Assert.True(m.myT.position.y < 0.6f);
	}
}
