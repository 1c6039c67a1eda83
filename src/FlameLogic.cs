using UnityEngine;
using System;

/// <summary>
/// Holds what a tower's flame needs. Damage and reach stay 0 until set.
/// </summary>
[Serializable]
public class FlameLogic : MonoBehaviour
{
	public Transform myTarget;			//The target this flame is aimed at
	public float myDamage = 0;			//The damage this flame does
	public float myRadius = 0;			//The reach of this flame
	public Transform myShootFrom;		//Where the flame starts
	public TowerLogic myOwner;			//The tower that fired it
}
