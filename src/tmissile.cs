using System;

//An entry of GameLogic's lists
[Serializable]
public class tmissile
{
	public MissileLogic tmLogic;
}
