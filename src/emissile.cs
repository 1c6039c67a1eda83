using System;

//An entry of GameLogic's lists
[Serializable]
public class emissile
{
	public MissileLogicEnemy emLogic;
}
