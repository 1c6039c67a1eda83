// The engine's part: builds a small level from the game's classes, runs the stand-in's loop for
// 10 seconds of game time and prints what happens once a second.
using System;
using System.Linq;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// Towers sit on layer 8 and enemies on layer 9. Each side's targetMask is a bit for the other
	/// side's layer, which Physics.OverlapSphere tests as mask &amp; (1 &lt;&lt; layer).
	/// </summary>
	public const int towerLayer = 8, enemyLayer = 9;
	/// <summary>
	/// This object is made once, when Program is first used, and taken out of the scene. Towers and
	/// enemies share it as the thing they copy for explosions.
	/// </summary>
	public static Transform explosion = Prefab("explosion").transform;

	/// <summary>
	/// The GameObject constructor puts the object in the scene and Loop.Prefab takes it out again.
	/// Only the copies that Instantiate makes then take part in steps and collisions.
	/// </summary>
	public static GameObject Prefab(string name) { return Loop.Prefab(new GameObject(name)); }

	public static GameObject Child(string name, Transform parent, Vector3 at)
	{
		// Selection markers start inactive, which hides them from Find, OverlapSphere and the
		// loop's updates. Turrets, shoot points and the other children start active.
		var go = new GameObject(name) { active = name != "selection" };
		go.transform.position = at;
		// The position is set before the parent because the parent setter keeps the world
		// position. The child therefore stays at the given point, whatever the parent's rotation
		// is.
		go.transform.parent = parent;
		return go;
	}

	/// <summary>
	/// The rigidbody lets the loop's collision pass consider this object, since that pass skips
	/// pairs where neither side has one. When the object is in the scene, T's Awake, if it has one,
	/// runs inside AddComponent, before the caller fills any fields.
	/// </summary>
	public static T Body<T>(GameObject go, int layer, float radius) where T : Component, new()
	{
		go.layer = layer;
		go.AddComponent<Collider>().radius = radius;
		go.AddComponent<Rigidbody>();
		return go.AddComponent<T>();
	}

	public static TowerLogic Tower(GameLogic gl, string name, Vector3 at)
	{
		var go = new GameObject(name) { tag = "tower" };
		go.transform.position = at;
		TowerLogic t = Body<TowerLogic>(go, towerLayer, 1);
		// The tower is kinematic, so the loop never moves it by its velocity.
		go.GetComponent<Rigidbody>().isKinematic = true;
		go.AddComponent<Renderer>();
		t._name = name;
		t._myTurret = Child("turret", go.transform, at).transform;
		// The muzzle sits half a unit above the tower and hangs from the turret, so it follows the
		// turret's turns.
		t._myShootFrom = Child("shoot", t._myTurret, at + new Vector3(0, 0.5f, 0)).transform;
		t.mySelection = Child("selection", go.transform, at);
		t.myIssueIndicator = Child("issue", go.transform, at);
		t.myScorch = Prefab("scorch").transform;
		t.myBigExplosion = explosion;
		// 1 << 9 = 512, so the tower's nearest and within searches only find enemies.
		t.targetMask.value = 1 << enemyLayer;
		// numTowers is raised by hand to match the record just added.
		gl.towerList.Add(new tower { tLogic = t });
		gl.numTowers++;
		return t;
	}

	public static EnemyLogic Enemy(GameLogic gl, string name, Vector3 at, Transform goal)
	{
		var go = new GameObject(name);
		go.transform.position = at;
		EnemyLogic e = Body<EnemyLogic>(go, enemyLayer, 0.5f);
		e._name = name;
		e.target = goal;
		e.mySpeed = 1.5f;
		e._radius = 5;
		e.myShootFrom = Child("shoot", go.transform, at + new Vector3(0, 0.5f, 0)).transform;
		e.myHealthBar = Child("health bar", go.transform, at).transform;
		e.mySelection = Child("selection", go.transform, at);
		e.myExplosion = explosion;
		// 1 << 8 = 256, so the enemy looks only for towers.
		e.targetMask.value = 1 << towerLayer;
		gl.enemyList.Add(new enemy { eLogic = e });
		return e;
	}

	//_GameLogic with its manager and sprite manager, a GameManager, the CPU and the coins' look-at point
	public static GameLogic Level()
	{
		var logic = new GameObject("_GameLogic");
		GameLogic gl = logic.AddComponent<GameLogic>();
		GameElementManager gem = logic.AddComponent<GameElementManager>();
		gem.GameLogic = gl;
		gem.SM = logic.AddComponent<LinkedSpriteManager>();
		// AddComponent on an object already in the scene calls GameManager.Awake, which sets
		// GameManager.instance.
		new GameObject("_GameManager").AddComponent<GameManager>();
		new GameObject("CPU(Clone)");
		new GameObject("lookat").transform.position = new Vector3(0, 0, 10);
		return gl;
	}

	public static MissileLogic Missile()
	{
		// Layer 0 is in neither mask, so no tower or enemy search finds a missile. Instantiate
		// points a copy's myRB and myT at the copy's own rigidbody and transform.
		MissileLogic missile = Body<MissileLogic>(Prefab("missile"), 0, 0.1f);
		missile.myRB = missile.rigidbody;
		missile.myT = missile.transform;
		return missile;
	}

	public static MissileLogicEnemy EnemyMissile()
	{
		MissileLogicEnemy missile = Body<MissileLogicEnemy>(Prefab("missileEnemy"), 0, 0.1f);
		missile.gameObject.AddComponent<Renderer>();
		missile.myExhaust = missile.gameObject.AddComponent<ParticleEmitter>();
		missile.myRB = missile.rigidbody;
		missile.myT = missile.transform;
		missile.mySpeed = 4;
		missile.myDamage = 2;
		missile.myExplosion = explosion;
		return missile;
	}

	public static ProjectileLogicEnemy Shell()
	{
		ProjectileLogicEnemy shell = Body<ProjectileLogicEnemy>(Prefab("shell"), 0, 0.1f);
		shell.myDamage = 1;
		shell.myExplosion = explosion;
		return shell;
	}

	static void Main()
	{
		GameLogic gl = Level();
		Transform cpu = GameObject.Find("CPU(Clone)").transform;
		TowerLogic missileTower = Tower(gl, "Missile", new Vector3(-2, 0, 0));
		missileTower._myProjectile = Missile().transform;
		missileTower._myProjectileName = "missile";
		missileTower._radius = 6;
		Tower(gl, "Gunner", new Vector3(2, 0, 0))._damage = 2;
		TowerLogic health = Tower(gl, "Health", new Vector3(0, 0, -2));
		health._radius = 5;
		health._fireRate = 2;
		// These arrays keep each reference after its object is destroyed, so the report can test
		// it and print (destroyed).
		TowerLogic[] towers = gl.towerList.Cast<tower>().Select(t => t.tLogic).ToArray();

		Enemy(gl, "Enemy", new Vector3(0, 0, 10), cpu);
		Enemy(gl, "Enemy Mech", new Vector3(-5, 0, 8), cpu).myProjectile = EnemyMissile().transform;
		EnemyLogic mortar = Enemy(gl, "Enemy Mortar", new Vector3(5, 0, 8), cpu);
		mortar.myProjectile = Shell().transform;
		mortar.myTurret = mortar.myShootFrom;
		EnemyLogic[] enemies = gl.enemyList.Cast<enemy>().Select(e => e.eLogic).ToArray();
		new GameObject("coin").AddComponent<Money>().transform.position = new Vector3(8, 0, 8);

		gl.gameStarted = true;
		for (int second = 1; second <= 10; second++)
		{
			// Run(1) takes round(1 / 0.02) = 50 steps, one second of game time.
			Loop.Run(1);
			// Each ? test uses UnityEngine.Object's bool conversion, which is false once the
			// object is destroyed. The coin counts as 1 while an active object named coin is still
			// in the scene.
			Console.WriteLine("{0,2}s  {1} | {2} | tower missiles {3}, enemy missiles {4}, coins {5}", second,
				string.Join(", ", towers.Select(t => t ? t._name + " " + t._health : "(destroyed)")),
				string.Join(", ", enemies.Select(e => e ? e._name + " " + e.myHealth : "(destroyed)")),
				gl.tmissileList.Count, GameLogic.emissileList.Count, GameObject.Find("coin") ? 1 : 0);
		}
		Console.WriteLine("towers destroyed {0}, enemies destroyed {1}", towers.Count(t => !t), enemies.Count(e => !e));
	}
}
