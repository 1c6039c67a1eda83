using UnityEngine;
using UnityScript.Lang;
using System;
using System.Collections;

[Serializable]
public class MissileLogicEnemy : MonoBehaviour
{
	public Transform myTarget;			//The target this projectile should seek
	public float mySpeed = 10;			//The speed of this projectile
	public float myDamage = 0;			//The damage this projectile does
	public float myLifeSpan = 3;		//The amount of time before the projectile is destroyed
	private float myLife = 0;			//Used for internal calculations
	public float myRadius = 0;			//The radius around this enemy that it will look around for a target
	public LayerMask myLayerMask;   	//What layers should this object look for a target on? Units only.
	public Transform myExplosion;		//Can be used to spawn an explosion at the point of contact

	private Vector3 targetVector;
	private float targetX;
	private float targetZ;
	
	public ParticleEmitter myExhaust;
	
	public Rigidbody myRB;
	public Transform myT;
	
	public IEnumerator Start()
	{
		// Exhaust emits when visual effects are off or the parsed frame rate is above the
		// threshold, so low frame rates with effects on get no trail.
		if (!GameManager.opt_visualfx || UnityBuiltins.parseInt(GameManager.instance.fps) > GameManager.fps_threshold) myExhaust.emit = true;
		else myExhaust.emit = false;
		
		// Velocity is set once here, so the missile flies straight along its spawn facing;
		// myTarget is never used to steer.
		myRB.velocity = transform.forward * mySpeed;
		
		// Collisions with every tower in GameLogic.twm are ignored, so this missile only registers
		// hits on other colliders.
		foreach (GameObject tower in GameLogic.twm)
		{
			if (tower.collider) Physics.IgnoreCollision(tower.collider, this.collider);
		}
		
		//Wait for the specified lifetime before destroying the projectile
		yield return new WaitForSeconds(myLifeSpan);
		// When the lifespan runs out the missile goes through the same fade-out teardown as a hit.
		StartCoroutine(waitForParticles());
	}
	
	public void OnCollisionEnter(Collision collision)
	{
		if (collision.gameObject.tag == "tower")
		{
			TowerLogic hit = collision.gameObject.GetComponent("TowerLogic") as TowerLogic;
			// Damage is truncated to int, so a myDamage of 2.9 deals 2.
			if (hit) hit.ApplyDamage((int)myDamage);
		}
		
		//Spawn an explosion
		if (myExplosion)
		{
			if (!GameManager.opt_visualfx || UnityBuiltins.parseInt(GameManager.instance.fps) > GameManager.fps_threshold)
				Instantiate(myExplosion, collision.contacts[0].point, Quaternion.identity);
		}
		
		StartCoroutine(waitForParticles());
	}
	
	//This function attempts to acquire a new target that is close (myRadius) to this missile
	public bool obtainNewTarget()
	{
		// Starting distance of 9999 means anything farther than that is never picked, even inside
		// myRadius.
		float closestSoFar = 9999;
		Transform tempTarget = null;
		
		//Cycle through the enemies close to this missile using physics.OverlapSphere()
		Collider[] hitColliders = Physics.OverlapSphere(myT.position, myRadius, myLayerMask.value);
		float distance;
		for (var i = 0; i < hitColliders.Length; i++)
		{
			distance = Vector3.Distance(hitColliders[i].transform.position, myT.position);
			if (distance < closestSoFar)
			{
				//Set the temptarget and the closest so far distance
				closestSoFar = distance;
				tempTarget = hitColliders[i].transform;
			}
		}
		
		//If a new target was found, then change this missile's target, else do nothing
		if (tempTarget)
		{
			myTarget = tempTarget;
			
			return true;
		}
		
		//No targets were found!
		return false;
	}
	
	/// <summary>
	/// Collider, rigidbody and renderer go first so the missile stops hitting and vanishes while
	/// its exhaust particles fade; the object is destroyed only once no particles remain.
	/// </summary>
	public IEnumerator waitForParticles()
	{
		//This will remove the particles from the game (waits until all particles have faded before destroying)
		//This will allow the particles to continue on (death isn't entire death)
		GameLogic.emissileList.Remove(this);
		
		Destroy(GetComponent(typeof(Collider)));
		Destroy(GetComponent<Rigidbody>());
		GetComponent<Renderer>().enabled = false;
		
		//Stop the particles
		if (myExhaust)
		{
			myExhaust.emit = false;
		}
		
		//If any particles remain then keep checking until none remain
		while (myExhaust)
		{
			// Destroying the emitter ends the loop on a later frame, once the destroyed component
			// compares as false.
			if (myExhaust.particleCount <= 0) Destroy(myExhaust);
			yield return null;
		}
		
		Destroy(gameObject);
		yield return null;
	}
}
