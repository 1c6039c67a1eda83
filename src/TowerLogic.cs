using UnityEngine;
using System;
using System.Collections;

[Serializable]
public class TowerLogic : MonoBehaviour
{
	public string _name;
	public float _health = 10;
	public float myMaxHealth = 10;			//Healing stops here
	public float myHealthValue = 10;		//Kept equal to _health
	public float _damage = 1;
	public float _radius = 3;				//How far the tower reaches
	public float _rotationSpeed = 5;
	public float _fireRate = 1;				//Seconds between shots
	public float shootCounter = 0;			//Seconds since the last shot; GameElementManager adds the frame time
	public float freezeAmount = 0;			//Seconds left frozen
	public float shieldAmount = 0;			//Seconds left shielded
	public float boostAmount = 0;			//Seconds a Booster adds to the towers near it
	public int _shots = 0;
	public int visualState = 0;				//0 normal, 1 frozen, 2 shielded
	public bool amShielded = false;
	public bool megaTower = false;
	
	public Transform _myTurret;
	public Transform _myShootFrom;
	public Transform _myTarget;
	public Transform radius_object;
	public Transform myScorchParent;
	public Renderer _myTurretRenderer;
	
	public Transform _myProjectile;
	public Transform _myProjectileMega;
	public Transform _myProjectileCrazy;
	public string _myProjectileName;		//"missile", "laser", "flame", "freeze" or "shell"
	public Transform myScorch;
	public Transform myBigExplosion;
	public Transform mzBlast;
	public LayerMask targetMask;			//What layers the tower looks for a target on
	public ArrayList lightningTargets = new ArrayList();
	
	public GameObject myIssueIndicator;
	public GameObject mySelection;
	public Material myNormalMaterial;
	public Material myFrozenMaterial;
	public Material myShieldedMaterial;
	public Sprite myHealthSprite;
	public Light mzLight;
	public Animation myAnimation;
	public AudioClip myShootAudio;
	
	//Once a full fire interval has been counted, the count starts again
	public bool canShoot()
	{
		// GameElementManager adds the frame time to shootCounter. At _fireRate 1 with 0.3 s
		// frames, the fourth frame (1.2 s) shoots and the 0.2 s overshoot is dropped.
		if (shootCounter < _fireRate) return false;
		shootCounter = 0;
		return true;
	}
	
	/// <summary>
	/// All three share one counter, so whichever is asked first takes the shot.
	/// </summary>
	public bool canAFreeze() { return canShoot(); }
	public bool canHealth() { return canShoot(); }
	public bool canEnergise() { return canShoot(); }
	
	//Keeps the current target while it is within reach, else takes the nearest one
	public bool activeTarget()
	{
		_myTarget = nearest(_myTarget, transform.position, _radius, targetMask.value);
		return _myTarget;
	}
	
	public bool activeTargets()
	{
		lightningTargets = within(transform.position, _radius, targetMask.value);
		return lightningTargets.Count > 0;
	}
	
	public void afreezeTowers()
	{
		// Clears the freeze on every tower in reach, this one included.
		foreach (TowerLogic t in towersNear()) t.freezeAmount = 0;
	}
	
	public void healTowers(int amount)
	{
		foreach (TowerLogic t in towersNear())
		{
			// Clamped at myMaxHealth: health 8, max 10 and amount 5 give 10.
			t._health = Math.Min(t._health + amount, t.myMaxHealth);
			t.myHealthValue = t._health;
		}
	}
	
	public void energiseTowers(int seconds)
	{
		foreach (TowerLogic t in towersNear())
		{
			t.amShielded = true;
			// The shield time is replaced, not added to.
			t.shieldAmount = seconds;
		}
	}
	
	public void boostTowers()
	{
		// The Booster skips itself, so its own shots are never sped up.
		foreach (TowerLogic t in towersNear()) if (t != this) t.shootCounter += boostAmount;
	}
	
	public IEnumerator launchFighter()
	{
		Instantiate(_myProjectile, _myShootFrom.position, _myShootFrom.rotation);
		yield break;
	}
	
	//Shielded towers take no damage
	public void ApplyDamage(float damage)
	{
		// There is no lower bound, so _health can go below zero.
		if (amShielded) return;
		_health -= damage;
		myHealthValue = _health;
	}
	
	private ArrayList towersNear()
	{
		var towers = new ArrayList();
		// Mask ~0 checks every layer. Only colliders tagged "tower" that have a TowerLogic count,
		// so this tower finds itself too.
		foreach (Collider c in Physics.OverlapSphere(transform.position, _radius, ~0))
			if (c.tag == "tower" && c.GetComponent<TowerLogic>()) towers.Add(c.GetComponent<TowerLogic>());
		return towers;
	}
	
	//Every collider within the radius on the mask (shared with EnemyLogic)
	public static ArrayList within(Vector3 from, float radius, int mask)
	{
		var found = new ArrayList();
		foreach (Collider c in Physics.OverlapSphere(from, radius, mask)) found.Add(c.transform);
		return found;
	}
	
	//The current target while it is within the radius, else the nearest collider there on the mask
	public static Transform nearest(Transform current, Vector3 from, float radius, int mask)
	{
		Transform best = null;
		foreach (Collider c in Physics.OverlapSphere(from, radius, mask))
		{
			// Returns at once while the current target is inside the radius, even if another
			// target is nearer.
			if (c.transform == current) return current;
			// On a tie, the collider found first is kept.
			if (!best || Vector3.Distance(c.transform.position, from) < Vector3.Distance(best.position, from)) best = c.transform;
		}
		return best;
	}
}
