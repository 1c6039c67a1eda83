using UnityEngine;
using System;

/// <summary>
/// Beam data set by the firing tower. Damage and reach default to 0.
/// </summary>
[Serializable]
public class LaserLogic : MonoBehaviour
{
	public Transform myTarget;			//The target this beam is aimed at
	public float myDamage = 0;			//The damage this beam does
	public float myRadius = 0;			//The reach of this beam
	public Transform myShootFrom;		//Where the beam starts
	public TowerLogic myOwner;			//The tower that fired it
}
