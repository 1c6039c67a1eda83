// Stand-in for the sprite manager, a renderer that draws many sprites as one mesh: it keeps the
// list of sprites it draws and draws nothing.
using System.Collections.Generic;
using UnityEngine;

public class Sprite
{
}

public class SpriteManager : MonoBehaviour
{
	public List<Sprite> sprites = new List<Sprite>();

	//Recomputes the mesh's bounds after the camera moves; there is no mesh here
	public void UpdateBounds()
	{
	}

	public void RemoveSprite(Sprite sprite)
	{
		sprites.Remove(sprite);
	}
}

public class LinkedSpriteManager : SpriteManager
{
}
