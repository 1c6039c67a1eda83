using UnityEngine;
using System;
using System.Collections;

[Serializable]
public class Money : MonoBehaviour
{
	public Vector3 cpu;
	public GameLogic GameLogic;
	public Transform board;
	private Transform myT;
	
	public float smoothTime = 0.3f;
	private float yVelocity = 0.0f;
	private bool okToGo = false;
	
	private float multi = 0;
	
	public void Start()
	{
		//We cache all of these because I don't want this object to rely upon having a reference to an external object
		//Beyond a singular GameLogic reference, which itself can be wrapped out to a method call on the fly (if I need to)
		
		if (GameObject.Find("_GameLogic"))
		{
			// Assumes CPU(Clone) and lookat exist whenever _GameLogic does.
			GameLogic = GameObject.Find("_GameLogic").GetComponent("GameLogic") as GameLogic;
			cpu = GameObject.Find("CPU(Clone)").transform.position;
			board = GameObject.Find("lookat").transform;
			myT = transform;
			
			// The blend factor uses the frame time from Start only, so the lerp speed is fixed for
			// the coin's life; with a multiplier of 2 and 0.02s frames it is 0.02.
			multi = Time.deltaTime * (2 / GameLogic.gameTimeMultiplyer);
			
			
			myT.LookAt(board, Vector3.up);
			okToGo = true;
		}
	}
	
	public void Update()
	{
		if (okToGo)
		{
			myT.position = Vector3.Lerp(myT.position, cpu, multi);
			Vector3 pos = myT.position;
			// Height is pinned to 2 every frame, so coins travel flat.
			pos.y = 2;
			myT.position = pos;
			
			// Within 3 units the coin stops moving and is destroyed a second later.
			if (Vector3.Distance(myT.position, cpu) < 3)
			{
				okToGo = false;
				StartCoroutine(killMe());
			}
		}
	}
	
	public IEnumerator killMe()
	{
		yield return new WaitForSeconds(1);
		Destroy(gameObject);
		yield return null;
	}
}
