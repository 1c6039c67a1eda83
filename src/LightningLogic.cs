using UnityEngine;
using System;

/// <summary>
/// Bolt data. Damage and reach stay 0 until the tower sets them.
/// </summary>
[Serializable]
public class LightningLogic : MonoBehaviour
{
	public Transform myTarget;			//The target this bolt strikes
	public float myDamage = 0;			//The damage this bolt does
	public float myRadius = 0;			//The reach of this bolt
	public TowerLogic myOwner;			//The tower that fired it
}
