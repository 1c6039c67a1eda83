using UnityEngine;
using UnityScript.Lang;
using System;

[Serializable]
public class ProjectileLogicEnemy : MonoBehaviour
{
	public Vector3 myTarget;			//The target this projectile should seek
	public float mySpeed = 10;			//The speed of this projectile
	public float myDamage = 0;			//The damage this projectile does
	public float myLifeSpan = 3;		//The amount of time before the projectile is destroyed
	private float myLife = 0;			//Used for internal calculations
	public Transform myExplosion;		//Can be used to spawn an explosion at the point of contact
	
	
	public void Start()
	{
		// Spawn height is forced to 0.6 before the forward impulse of 2.
		Vector3 pos = rigidbody.position;
		pos.y = 0.6f;
		rigidbody.position = pos;
		rigidbody.AddForce(transform.forward * 2, ForceMode.Impulse);
		// Destruction after myLifeSpan is scheduled up front; a collision destroys the shell
		// earlier.
		Destroy(gameObject, myLifeSpan);
	}
	
	public void OnCollisionEnter(Collision collision)
	{
		// Damage goes by message, so a tower without ApplyDamage is silently skipped.
		if (collision.gameObject.CompareTag("tower")) collision.gameObject.SendMessage("ApplyDamage", myDamage, SendMessageOptions.DontRequireReceiver);
		
		//Spawn an explosion
		if (myExplosion)
		{
			if (!GameManager.opt_visualfx || UnityBuiltins.parseInt(GameManager.instance.fps) > GameManager.fps_threshold)
				Instantiate(myExplosion, collision.contacts[0].point, Quaternion.identity);
		}
		
		Destroy(gameObject); //remove self upon contact
	}
}
