using UnityEngine;
using System;

[Serializable]
public class MissileLogic : MonoBehaviour
{
	public Transform myTarget;			//The target this missile should seek
	public float mySpeed = 8;			//The speed of this missile
	public float myDamage = 0;			//The damage this missile does
	public float myRadius = 0;			//The radius around this missile that it will look around for a target
	public LayerMask myLayerMask;		//What layers should this object look for a target on? Enemies only.
	public TowerLogic myOwner;			//The tower that fired it
	
	public Rigidbody myRB;
	public Transform myT;
	
	//This function attempts to acquire a new target that is close (myRadius) to this missile
	public bool obtainNewTarget()
	{
		myTarget = TowerLogic.nearest(null, myT.position, myRadius, myLayerMask.value);
		return myTarget;
	}
}
