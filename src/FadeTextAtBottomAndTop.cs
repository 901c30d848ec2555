/*
 * Fades text out as it moves into a band at the bottom or the top, by scaling the alpha of both
 * the main and outline colors. It waits until OverrideTextBoxColor raises its color-set event and
 * caches those RGB values. Each frame it then works out alpha from the world Y position and writes
 * it back only when it has changed.
 */
using UnityEngine;

[RequireComponent(typeof(OverrideTextBoxColor))]
public class FadeTextAtBottomAndTop : MonoBehaviour {

	private OverrideTextBoxColor textColor;
	
	float cachedAlphaValue;
	Renderer cachedRenderer;
	Transform cachedTransform;
	
	public float topFadeMinY;
	public float topFadeMaxY;
	
	public float bottomFadeMinY;
	public float bottomFadeMaxY;
	
	private float lastAlphaValue = 1;
	
	private float r, g, b;
	private float mat_r, mat_g, mat_b;
	
	bool colorsSet;
	
	void Start()
	{
		cachedTransform = transform;
	}
	
	void OnSetColors()
	{
		Color mainColor = textColor.GetColor();
		Color outlineColor = textColor.GetOutlineColor();
		
		r = mainColor.r;
		g = mainColor.g;
		b = mainColor.b;
		
		mat_r = outlineColor.r;
		mat_g = outlineColor.g;
		mat_b = outlineColor.b;
		
		colorsSet = true;	
	} 
	
	void Update()
	{
		if(colorsSet)
		{
			if(cachedTransform.position.y < bottomFadeMaxY)
			{
				// Linear ramp: with bottomFadeMinY 0 and bottomFadeMaxY 100, a Y of 25 gives alpha
				// 0.25. Below the minimum the ratio goes negative, so it is floored at 0.
				float minMax = cachedTransform.position.y - bottomFadeMinY;
				cachedAlphaValue = minMax / (bottomFadeMaxY - bottomFadeMinY);
				cachedAlphaValue = Mathf.Max(cachedAlphaValue, 0);
			}
			else if(cachedTransform.position.y > topFadeMinY)
			{
				float minMax = topFadeMaxY - cachedTransform.position.y;
				cachedAlphaValue = minMax / (topFadeMaxY - topFadeMinY);
				cachedAlphaValue = Mathf.Max(cachedAlphaValue, 0);
			}
			else
				cachedAlphaValue = 1;
			
			if(cachedAlphaValue != lastAlphaValue)
			{
				textColor.SetColor(new Color(r, g, b, cachedAlphaValue),new Color(mat_r, mat_g, mat_b, cachedAlphaValue));
			}
			
			lastAlphaValue = cachedAlphaValue;
		}
		
	}
	
	void OnEnable()
	{
		textColor = GetComponent<OverrideTextBoxColor>();
		textColor.colorSetEvent += OnSetColors;
	}
}
