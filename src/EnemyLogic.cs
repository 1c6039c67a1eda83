using UnityEngine;
using System;
using System.Collections;

[Serializable]
public class EnemyLogic : MonoBehaviour
{
	public string _name;
	public float myHealth = 10;
	public float mySpeed = 1;
	public float myDist = 0;				//Distance to the point it walks to
	public float _radius = 3;				//How far the enemy reaches
	public float myFireRate = 1;			//Seconds between shots
	public int burnDamage = 0;				//Damage a step while it burns
	public LayerMask targetMask;			//What layers the enemy looks for a tower on
	private float lastShot = 0;
	
	public Transform target;				//The point it walks to
	public Transform myTarget;				//The tower it shoots at
	public Transform myTurret;
	public Transform myShootFrom;
	public Transform myHealthBar;
	public Transform myProjectile;
	public Transform mzBlast;
	public Transform myExplosion;
	public ParticleEmitter myFireEmitter;	//Burns while one is set
	public GameObject mySelection;
	public Sprite myHealthSprite;
	public MoveLogic myMoveLogic;
	public ArrayList lightningTargets = new ArrayList();
	
	//True once a fire interval of game time has passed since the last shot
	public bool canShoot()
	{
		// lastShot starts at 0, so the first shot is ready once Time.time reaches myFireRate. A
		// true result also restarts the wait.
		if (Time.time - lastShot < myFireRate) return false;
		lastShot = Time.time;
		return true;
	}
	
	public bool activeTarget()
	{
		// Shared with towers: the current tower is kept while it is within _radius.
		myTarget = TowerLogic.nearest(myTarget, transform.position, _radius, targetMask.value);
		return myTarget;
	}
	
	public bool activeTargets()
	{
		lightningTargets = TowerLogic.within(transform.position, _radius, targetMask.value);
		return lightningTargets.Count > 0;
	}
	
	public void launchBomber()
	{
		Instantiate(myProjectile, myShootFrom.position, myShootFrom.rotation);
	}
	
	//At 0 health or below the enemy explodes
	public IEnumerator ApplyDamage(int damage, TowerLogic from)
	{
		myHealth -= damage;
		if (myHealth <= 0)
		{
			Instantiate(myExplosion, transform.position, Quaternion.identity);
			Destroy(gameObject);
		}
		yield break;
	}
}
