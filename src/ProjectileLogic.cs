using UnityEngine;
using System;

/// <summary>
/// Speed 10 and damage 0 apply until the firing tower sets them.
/// </summary>
[Serializable]
public class ProjectileLogic : MonoBehaviour
{
	public float mySpeed = 10;			//The speed of this projectile
	public float myDamage = 0;			//The damage this projectile does
	public TowerLogic myOwner;			//The tower that fired it
}
