using UnityEngine;
using System;

/// <summary>
/// Holds only the firing tower, with no freeze length or damage.
/// </summary>
[Serializable]
public class FreezeLogic : MonoBehaviour
{
	public TowerLogic myOwner;			//The tower that fired it
}
