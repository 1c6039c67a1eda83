using UnityEngine;
using System;
using System.Collections;

[Serializable]
public class GameLogic : MonoBehaviour
{
	public bool gameStarted = false;
	public bool gameOver = false;
	public bool gamePause = false;
	public bool amZooming = false;
	public bool enemyFreeze = false;			//Stops every enemy where it stands
	public bool issueFlasher = false;			//Flips every half second, so low-health towers blink
	public Transform mySelectedItem;			//The tower or enemy the player has selected
	public Transform povCamera;					//The point-of-view camera a selected tower takes
	public int numTowers = 0;
	public float gameTimeMultiplyer = 2;
	
	//Entries are tower, tmissile and enemy records; the placing and spawning code adds them
	public ArrayList towerList = new ArrayList();
	public ArrayList tmissileList = new ArrayList();
	public ArrayList enemyList = new ArrayList();
	/// <summary>
	/// Static, so one list is shared by every GameLogic and outlives any single level in a process.
	/// </summary>
	public static ArrayList emissileList = new ArrayList();
	
	public GameObject[] tws;					//Towers and map elements, collected after a tower dies
	/// <summary>
	/// Starts empty rather than null.
	/// </summary>
	public static GameObject[] twm = new GameObject[0];
	
	private float lastFlash = 0;
	
	public void Update()
	{
		// Flips at most once a frame. With lastFlash at 0, the first flip comes at 0.5 s of game
		// time.
		if (Time.time - lastFlash >= 0.5f)
		{
			lastFlash = Time.time;
			issueFlasher = !issueFlasher;
		}
	}
}
