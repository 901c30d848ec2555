/*
 * Asset wrapping a string list that callers can edit but not replace.
 */
using UnityEngine;
using System.Collections.Generic;

public class StringAssetList : ScriptableObject
{
    public List<string> assetList 
	{
		get {return _list;}
	}
    List<string> _list = new List<string>();
}
