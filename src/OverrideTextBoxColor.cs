/*
 * Lets a TextBox's colors be changed per object. Awake gives it its own copy of the style
 * collection, and each setter writes the style color and the renderer material's _OutlineColor,
 * re-renders, then raises colorSetEvent. Index 0 serves the main-color methods and index 1 the
 * FirstChar ones.
 */
using UnityEngine;
using CatlikeCoding.TextBox;

public delegate void ColorSetEvent();

[RequireComponent(typeof(TextBox))]
public class OverrideTextBoxColor : MonoBehaviour {

	private TextBox mainTextObj;
	
	public TextBox textBox { get { return mainTextObj; } }
	
	public bool useTheseOverrides;
	
	public event ColorSetEvent colorSetEvent;
	
	// Use this for initialization
	public void Awake () {
		// copy the style collection the first time the script is loaded
		if(!mainTextObj)
		{
			mainTextObj = GetComponent<TextBox>();
			// Color edits then go to this object's copy rather than to the referenced collection.
			mainTextObj.styleCollection = Instantiate(mainTextObj.styleCollection) as TextStyleCollection;
		}
	}
	
	void InvokeSetColor()
	{
		if(colorSetEvent != null)
			colorSetEvent();
	}
	
	public Color GetColor()
	{
		return mainTextObj.styleCollection.styles[0].color;
	}
	
	public Color GetFirstCharColor()
	{
		return mainTextObj.styleCollection.styles[1].color;
	}
	
	public Color GetOutlineColor()
	{
		return mainTextObj.GetTextRenderer(0).renderer.material.GetColor("_OutlineColor");
	}
	
	public Color GetFirstCharOutlineColor()
	{
		return mainTextObj.GetTextRenderer(1).renderer.material.GetColor("_OutlineColor");
	}
	
	public void SetColor(Color mainColor)
	{
		// This overload leaves the outline color as it was.
		mainTextObj.styleCollection.styles[0].color = mainColor;
		mainTextObj.RenderText();
		
		InvokeSetColor();
	}
	
	public void SetFirstCharacterColor(Color mainColor, Color outlineColor)
	{
		mainTextObj.GetTextRenderer(1).renderer.material.SetColor("_OutlineColor",outlineColor);
		mainTextObj.styleCollection.styles[1].color = mainColor;
		mainTextObj.RenderText();
		InvokeSetColor();
	}
	
	public void SetColor(Color mainColor, Color outlineColor)
	{
		mainTextObj.GetTextRenderer(0).renderer.material.SetColor("_OutlineColor",outlineColor);
		mainTextObj.styleCollection.styles[0].color = mainColor;
		mainTextObj.RenderText();
		InvokeSetColor();
	}
	
	public void SetColorAll(Color mainColor, Color outlineColor,Color firstCharMainColor, Color firstCharOutlineColor)
	{
		mainTextObj.GetTextRenderer(0).renderer.material.SetColor("_OutlineColor",outlineColor);
		mainTextObj.styleCollection.styles[0].color = mainColor;
		
		// First-character colors are written only when a second text renderer exists.
		if(mainTextObj.TextRendererCount > 1)
		{
			mainTextObj.GetTextRenderer(1).renderer.material.SetColor("_OutlineColor",firstCharOutlineColor);
			mainTextObj.styleCollection.styles[1].color = firstCharMainColor;
		}
		
		mainTextObj.RenderText();
		InvokeSetColor();
	}
}
