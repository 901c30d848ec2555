/*
 * Pushes its color onto the SpriteRenderer of its first child, but only in frames where color
 * differs from last frame's value.
 */
using UnityEngine;

public class Pivot : MonoBehaviour {
	public bool easySelect;
	public Color color = new Color(1,1,1,1);
	private Color lastColor = new Color(1,1,1,1);
	
	
	// Use this for initialization
	void Start () {}
	
	public void Update()
	{
		if(color != lastColor)
		{
			foreach(Transform child in transform)
			{
				if(child.GetComponent<SpriteRenderer>())
				{
					child.GetComponent<SpriteRenderer>().color = color;
				}
				// Because of this break, only the first child is ever checked, even when it has no
				// SpriteRenderer.
				break;
			}
		}
		lastColor = color;
	}
	
	public Color GetLastColor()
	{
		return lastColor;
	}
	
}
