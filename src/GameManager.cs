using UnityEngine;
using System;

[Serializable]
public class GameManager : MonoBehaviour
{
	public static GameManager instance;
	public static bool savingGame = false;
	public static bool wanttoquit = false;		//The player is quitting
	public static bool opt_visualfx = true;		//Visual effects option
	public static bool opt_sfx = true;			//Sound effects option
	public static int gameDifficulty = 1;
	public static int fps_threshold = 20;		//With visual effects on, effects are skipped at or below this frame rate
	public string fps = "0";					//The frame rate
	
	public void Awake()
	{
		// The last GameManager to wake becomes the instance.
		instance = this;
	}
	
	public void Update()
	{
		// A 0.02 s frame gives "50".
		fps = ((int)Math.Round(1 / Time.deltaTime)).ToString();
	}
	
	public bool can_sfx()
	{
		return opt_sfx;
	}
}
