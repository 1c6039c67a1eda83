/*
 * Plain serializable record holding an int, two strings and a Texture2D, with no behaviour.
 */
using UnityEngine;
using System;

[Serializable]
public class a_userLevelDetails
{
	public int lID;
	public string lName;
	public string lOwner;
	public Texture2D lThumbnail;
}
