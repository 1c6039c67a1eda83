using UnityEngine;
using System;

[Serializable]
public class MoveLogic : MonoBehaviour
{
	//Stops the enemy for good: it has nowhere left to walk to
	public void KillMe()
	{
		GetComponent<EnemyLogic>().target = null;
		rigidbody.Sleep();
	}
}
