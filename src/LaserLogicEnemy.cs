using UnityEngine;
using System;

/// <summary>
/// An enemy beam carries only its aim and start point, with no damage.
/// </summary>
[Serializable]
public class LaserLogicEnemy : MonoBehaviour
{
	public Transform myTarget;			//The tower this beam is aimed at
	public Transform myShootFrom;		//Where the beam starts
}
