/*
 * Enemy behaviour tests that run against a started level: each builds enemies, towers and
 * projectiles, advances the scene with Loop.Step or Loop.Run, and then checks positions,
 * velocities, health and the explosions left in the scene. The Wall and Enemy helpers call Program
 * and then adjust the result. Static state such as GameLogic.emissileList and the GameManager
 * flags is shared across tests, which is why each test starts from Level.New and why the assembly
 * turns off parallel test runs.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class EnemyTests
{
	/// <summary>
	/// xUnit builds a new instance for each test, so this initializer runs once per test and resets
	/// the loop, the missile list and the GameManager defaults (difficulty 1, fps threshold 20,
	/// effects and sound on).
	/// </summary>
	GameLogic gl = Level.New();

	//A tower that only stands there: it is not in the tower list
	TowerLogic Wall(Vector3 at)
	{
		TowerLogic t = Program.Tower(gl, "Wall", at);
		// Clearing the whole list also drops walls made earlier, so every wall in a test stays out
		// of it. Its transform can still be a target, as the missile tests show.
		gl.towerList.Clear();
		return t;
	}

	EnemyLogic Enemy(string name, Vector3 at, Transform projectile = null, bool turret = false)
	{
		// Each enemy gets its own new goal object, so a test can move one enemy's target without
		// moving any other's.
		EnemyLogic e = Program.Enemy(gl, name, at, new GameObject("goal").transform);
		e.myProjectile = projectile;
		// The shoot-from transform stands in as the turret, so a test can read the turret's
		// rotation or aim from it.
		if (turret) e.myTurret = e.myShootFrom;
		return e;
	}

	[Fact]
	public void EnemyMissilesHomeAndRetargetInTheSameStep()
	{
		var m = (MissileLogicEnemy)Object.Instantiate(Program.EnemyMissile(), Vector3.zero, Quaternion.identity);
		// The destroyed copy sits ahead of the live missile. The live one must still be updated in
		// the step that drops the dead entry, because HomesAndRetargets checks its heading after
		// that first step.
		GameLogic.emissileList.Add(new emissile { emLogic = Level.Dead(m) });
		GameLogic.emissileList.Add(new emissile { emLogic = m });
		// The wall at x 5 is the first target. The wall at z 5 is the fallback, so after the
		// retarget the heading swings from +x toward +z.
		Level.HomesAndRetargets(m, Wall(new Vector3(0, 0, 5)).transform, Wall(new Vector3(5, 0, 0)).transform);
		Assert.Empty(GameLogic.emissileList);
	}

	[Fact]
	public void EnemiesWalkToTheirTargetAtASpeedSetByTheDistanceAndExplodeBeyond20()
	{
		Object.Destroy(Enemy("Enemy", Vector3.zero).gameObject);
		// Enemy i stands at x = distance[i] and z = 100·i, so the enemies are far apart. Its goal
		// is then moved to x 0 at the same z, which makes distance[i] its distance to the target.
		float[] distance = { 1, 2, 4, 10, 25 }, speed = { 0.1f, 0.3f, 1, 1.1f, 1 };
		EnemyLogic[] enemies = distance.Select((d, i) => Enemy("Enemy", new Vector3(d, 0, 100 * i))).ToArray();
		foreach (EnemyLogic e in enemies) e.target.position = new Vector3(0, 0, e.transform.position.z);
		Loop.Step();
		for (int i = 0; i < 5; i++)
		{
			// For example, at distance 2 the expected speed is 1.5 × 0.3 = 0.45, and at 10 it is
			// 1.5 × 1.1 = 1.65, both to 3 decimals.
			Assert.Equal(1.5f * speed[i], Level.Speed(enemies[i].rigidbody), 3);
			Assert.Equal(0.1f, enemies[i].transform.position.y);
		}
		// Enemy 0 is at x 1 with its goal at x 0, so it must face toward −x.
		Assert.True(enemies[0].transform.forward.x < 0);
		// At distance 25, past 20, the first step clears the target, and the second step destroys
		// the enemy and leaves one explosion.
		Assert.Null(enemies[4].target);
		Loop.Step();
		Assert.False(enemies[4]);
		Assert.Equal(1, Level.Count("explosion(Clone)"));
	}

	[Fact]
	public void FrozenEnemiesStopPausedOnesSleepSelectedOnesShowAndBurningOnesBurnToDeath()
	{
		EnemyLogic e = Enemy("Enemy", new Vector3(0, 0, 5));
		e.myFireEmitter = e.gameObject.AddComponent<ParticleEmitter>();
		e.burnDamage = 1;
		gl.mySelectedItem = e.transform;
		Loop.Step();
		Assert.True(e.mySelection.active);
		// One step of burning with burnDamage 1 takes the health to 9.
		Assert.Equal(9, e.myHealth);
		gl.enemyFreeze = true;
		Loop.Step();
		Assert.Equal(Vector3.zero, e.rigidbody.velocity);
		// While frozen, the enemy both stops and takes no burn damage.
		Assert.Equal(9, e.myHealth);
		gl.enemyFreeze = false;
		gl.gamePause = true;
		// A velocity set by hand must be zeroed by the paused step.
		e.rigidbody.velocity = new Vector3(1, 0, 0);
		Loop.Step();
		Assert.Equal(Vector3.zero, e.rigidbody.velocity);
		gl.gamePause = false;
		gl.mySelectedItem = null;
		Loop.Step();
		Assert.False(e.mySelection.active);
		// Within 0.2 s of stepping, the remaining 9 health burns away and one explosion is left.
		Loop.Run(0.2f);
		Assert.False(e);
		Assert.Equal(1, Level.Count("explosion(Clone)"));
	}

	[Fact]
	public void AtGameOverEveryEnemyExplodesUnlessThePlayerIsQuitting()
	{
		EnemyLogic walker = Enemy("Enemy", new Vector3(0, 0, 5)), spike = Enemy("Enemy Lightning Spike", new Vector3(5, 0, 0));
		walker.myMoveLogic = walker.gameObject.AddComponent<MoveLogic>();
		walker.myHealthSprite = new Sprite();
		SpriteManager sm = Level.Sprites(walker.myHealthSprite);
		spike.target = null;
		// The chained assignment sets both flags: game over while quitting must leave both enemies
		// alive.
		gl.gameOver = GameManager.wanttoquit = true;
		Loop.Step();
		Assert.True(walker && spike);
		GameManager.wanttoquit = false;
		Loop.Step();
		Assert.False(walker || spike);
		// A walker that explodes also loses its target and its health sprite from the sprite
		// manager, and the two deaths leave two explosions.
		Assert.Null(walker.target);
		Assert.Empty(sm.sprites);
		Assert.Equal(2, Level.Count("explosion(Clone)"));
	}

	[Fact]
	public void EnemiesAttackTheTowersNearThem()
	{
		TowerLogic tower = Wall(Vector3.zero);
		EnemyLogic spike = Enemy("Enemy Lightning Spike", new Vector3(3, 0, 0), Program.Prefab("bolt").AddComponent<LightningLogicEnemy>().transform);
		EnemyLogic radar = Enemy("Enemy Radar", new Vector3(0, 0, 3), Program.Prefab("bomber").transform, true);
		EnemyLogic mech = Enemy("Enemy Mech", new Vector3(-3, 0, 0), Program.EnemyMissile().transform);
		EnemyLogic laser = Enemy("Enemy Laser", new Vector3(0, 0, -3), Program.Prefab("laser").AddComponent<LaserLogicEnemy>().transform, true);
		EnemyLogic mortar = Enemy("Enemy Mortar", new Vector3(3, 0, 3), Program.Shell().transform, true);
		// Every enemy is 3 from the wall at the origin, except the mortar, which is at √18 ≈ 4.24.
		Loop.Run(1);
		Assert.Equal(-0.5f, spike.transform.position.y);
		// After one second the radar's turret yaw reads 50°, to 1 decimal.
		Assert.Equal(50, radar.myTurret.localEulerAngles.y, 1);
		// No bolt exists after the first second; the next step must fire exactly one.
		Assert.Empty(Level.All<LightningLogicEnemy>());
		Loop.Step();

		LightningLogicEnemy bolt = Level.All<LightningLogicEnemy>().Single();
		Assert.Equal((1f, tower.transform, 5f, spike), (bolt.myDamage, bolt.myTarget, bolt.myRadius, bolt.myOwner));
		Assert.Equal("Enemy Lightning Spike's lightning", bolt.name);
		Assert.Equal(1, Level.Count("bomber(Clone)"));
		// The missile is found only through the static list, so firing must register it there. Its
		// expected name is kept exactly as spelled.
		MissileLogicEnemy missile = GameLogic.emissileList.Cast<emissile>().Single().emLogic;
		Assert.Equal(("Enemy Missle", tower.transform), (missile.name, missile.myTarget));
		LaserLogicEnemy beam = Level.All<LaserLogicEnemy>().Single();
		Assert.Equal((tower.transform, laser.myTurret), (beam.myTarget, beam.myShootFrom));
		Rigidbody shell = Level.All<ProjectileLogicEnemy>().Single().rigidbody;
		// The launch point is taken as one step of velocity back from where the shell is now, on
		// the assumption that it was fired in the last step. The expected speed is 0.65 times that
		// point's distance to the wall.
		Vector3 firedFrom = shell.position - shell.velocity * Time.deltaTime;
		Assert.Equal(0.65f * Vector3.Distance(firedFrom, Vector3.zero), Level.Speed(shell), 3);
	}

	[Fact]
	public void AnEnemyMissileHitsATowerForWholeDamageAndEndsOnceItsExhaustHasFaded()
	{
		TowerLogic tower = Wall(new Vector3(0, 0, 3));
		Loop.Step();
		var m = (MissileLogicEnemy)Object.Instantiate(Program.EnemyMissile(), new Vector3(0, 0.8f, 0), Quaternion.identity);
		m.myDamage = 2.9f;
		Loop.Step();
		Assert.True(m.myExhaust.emit);
		Assert.Equal(new Vector3(0, 0, 4), m.myRB.velocity);
		Loop.Run(1);
		// Health goes from 10 to 8, so the 2.9 damage lands as a whole 2.
		Assert.Equal(8, tower._health);
		Assert.Equal(1, Level.Count("explosion(Clone)"));
		// After the hit the missile lives on with no collider and its renderer off, and it is
		// destroyed only about 1.1 s later.
		Assert.True(m && !m.collider && !m.GetComponent<Renderer>().enabled);
		Loop.Run(1.1f);
		Assert.False(m);
	}

	[Fact]
	public void WithoutAHitAnEnemyMissileEndsAfterItsLifespanAndNoExhaustAtALowFrameRate()
	{
		// A threshold of 60 puts the loop's frame rate below it, so the missile must not emit
		// exhaust.
		GameManager.fps_threshold = 60;
		TowerLogic near = Wall(new Vector3(5, 0, 0));
		Wall(new Vector3(0, 0, -8));
		Loop.Step();
		var m = (MissileLogicEnemy)Object.Instantiate(Program.EnemyMissile(), Vector3.zero, Quaternion.identity);
		m.myRadius = 10;
		m.myLayerMask.value = 1 << Program.towerLayer;
		m.myLifeSpan = 1;
		// Both walls, at 5 and at 8, fall within radius 10, and the nearer one must be chosen.
		Assert.True(m.obtainNewTarget());
		Assert.Same(near.transform, m.myTarget);
		Loop.Step();
		Assert.False(m.myExhaust.emit);
		Loop.Run(1.1f);
		Assert.False(m);
	}

	[Fact]
	public void AShellStartsLowWithAnImpulseHitsATowerByMessageOrEndsAfterItsLifespan()
	{
		TowerLogic tower = Wall(new Vector3(0, 0, 2));
		var shell = (ProjectileLogicEnemy)Object.Instantiate(Program.Shell(), Vector3.zero, Quaternion.identity);
		shell.myDamage = 1.5f;
		var stray = (ProjectileLogicEnemy)Object.Instantiate(Program.Shell(), new Vector3(10, 0, 0), Quaternion.LookRotation(new Vector3(0, 0, -1)));
		stray.myLifeSpan = 0.5f;
		Loop.Step();
		// The shell starts at y 0.6 and moves along its facing, +z, at 2.
		Assert.Equal(0.6f, shell.transform.position.y);
		Assert.Equal(new Vector3(0, 0, 2), shell.rigidbody.velocity);
		Loop.Run(0.7f);
		// The 1.5 damage is taken as is: 10 − 1.5 = 8.5.
		Assert.Equal(8.5f, tower._health);
		Assert.Equal(1, Level.Count("explosion(Clone)"));
		// The stray shell faces away from the wall and ends only through its 0.5 s lifespan.
		Assert.False(shell || stray);
	}
}
