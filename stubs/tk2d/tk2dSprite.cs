// Stand-in for 2D Toolkit's sprites: a collection names its sprites; a sprite shows one of them by name.
// The collection is a ScriptableObject asset here (a .asset file in Resources), so that
// Resources.Load(path) as tk2dSpriteCollectionData gives it, as the language switch loads it.
using System;
using UnityEngine;

public class tk2dSpriteDefinition {
	public string name;
}

public class tk2dSpriteCollectionData : ScriptableObject {
	public string[] spriteNames = new string[0];
}

public class tk2dBaseSprite : MonoBehaviour {

	public tk2dSpriteCollectionData Collection;
	public int spriteId;

	public tk2dSpriteDefinition CurrentSprite {
		get {
			if (Collection == null || spriteId < 0 || spriteId >= Collection.spriteNames.Length)
				return null;
			return new tk2dSpriteDefinition { name = Collection.spriteNames[spriteId] };
		}
	}

	// Shows the named sprite of the current collection; false (and no change) if it has none by that name.
	public bool SetSprite(string spriteName)
	{
		return SetSprite(Collection, spriteName);
	}

	// Switches to newCollection and its sprite of that name; false (and no change) if it has none.
	public bool SetSprite(tk2dSpriteCollectionData newCollection, string spriteName)
	{
		int id = newCollection == null ? -1 : Array.IndexOf(newCollection.spriteNames, spriteName);
		if (id < 0)
			return false;
		Collection = newCollection;
		spriteId = id;
		return true;
	}
}

public class tk2dSprite : tk2dBaseSprite {
}
