using System;

//An entry of GameLogic's lists
[Serializable]
public class enemy
{
	public EnemyLogic eLogic;
}
