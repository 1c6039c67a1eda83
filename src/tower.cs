using System;

//An entry of GameLogic's lists
[Serializable]
public class tower
{
	public TowerLogic tLogic;
}
