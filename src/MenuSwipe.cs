/*
 * Lets the menu strip be dragged sideways and snaps it to one of the xpositions entries. While the
 * button is held, the strip follows the pointer, kept within sideMargin of the ends. On release it
 * raises MenuToggleSelectEvent for a chosen page, and the handler sets index, which the idle
 * branch then eases toward.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuSwipe : MonoBehaviour {
	
	Transform cachedTransform;
	
	public int index;
	
	bool swiping;
	
	Vector3 lastMousePosition;
	
	public Camera uiCamera;
	
	public List<float> xpositions = new List<float>();
	
	public float sideMargin = 10;
	
	bool speedChanged;
	
	float spacing = 60;
	float startedSwipingX;
	
	int speedChangeIndex;
	int proximityIndex;
	
	// Use this for initialization
	void Start () {
		cachedTransform = transform;
	}
	
	// Update is called once per frame
	void Update () {
	
		// move menu sprite
		if(swiping)
		{
			Vector3 mousePos = uiCamera.ScreenToWorldPoint(Input.mousePosition);
			float diffX = mousePos.x - lastMousePosition.x;
			
			cachedTransform.localPosition = new Vector3(cachedTransform.localPosition.x + diffX ,cachedTransform.localPosition.y,cachedTransform.localPosition.z);
			
			if(cachedTransform.localPosition.x > xpositions[0] + sideMargin)
			{
				cachedTransform.localPosition = new Vector3(xpositions[0] + sideMargin ,cachedTransform.localPosition.y,cachedTransform.localPosition.z);
			}
			
			if(cachedTransform.localPosition.x < xpositions[xpositions.Count - 1] - sideMargin)
			{
				cachedTransform.localPosition = new Vector3(xpositions[xpositions.Count - 1] - sideMargin ,cachedTransform.localPosition.y,cachedTransform.localPosition.z);
			}
			
			// Assumes pages sit spacing units apart going left: an x of -130 rounds to -2, which
			// gives page 2.
			proximityIndex = (int)Mathf.Round(cachedTransform.localPosition.x / spacing) * -1;
			
			if(!speedChanged)
			{
				// A drag of more than 6 units right of the start arms a move to the previous page,
				// and more than 6 units left arms the next. Only the first threshold crossed
				// counts until release.
				if(cachedTransform.localPosition.x - startedSwipingX > 6)
				{
					Debug.Log("speedchanged");
					speedChangeIndex = index - 1;
					speedChanged = true;
				}
				
				if(cachedTransform.localPosition.x - startedSwipingX < -6)
				{
					speedChangeIndex = index + 1;
					speedChanged = true;
				}
			}
			
			index = Mathf.Clamp(index,0,xpositions.Count-1);
		}
		else if(transform.localPosition.x != xpositions[index])
		{
			cachedTransform.localPosition = CapLerp(cachedTransform.localPosition,new Vector3(xpositions[index],cachedTransform.localPosition.y,cachedTransform.localPosition.z), 8);
		}
		
		if(Input.GetMouseButtonDown(0) && !MenuManager.instance.purchasePage.activeSelf)
		{
			startedSwipingX = cachedTransform.localPosition.x;
			swiping = true;
		}
		
		if(!Input.GetMouseButton(0) && swiping)
		{
			// Landing nearer a different page wins. The flick page is used only when the strip
			// still rounds to the current one.
			if(proximityIndex != index)
			{
				ChangeIndex(proximityIndex);
			}
			else if(speedChanged)
			{
				ChangeIndex(speedChangeIndex);
			}
				
			swiping = false;
			speedChanged = false;
		}
		
		if(swiping)
			lastMousePosition = uiCamera.ScreenToWorldPoint(Input.mousePosition);

	}
	
	Vector3 CapLerp(Vector3 current, Vector3 target, float amount)
	{
		 // Eases by a fraction of the remaining gap each frame. When that step is shorter than
		 // amount*4*deltaTime, it moves at that fixed speed instead, so it arrives rather than
		 // creeping; at amount 8 that is 32 units per second.
		 Vector3 moveLerp = Vector3.Lerp(current,target,amount * Time.deltaTime);
		 
		 if(Vector3.Distance(current,moveLerp) < amount * 4 * Time.deltaTime)
		 {
				return Vector3.MoveTowards(current,target,amount * 4 * Time.deltaTime);
		 }
		 
		 return moveLerp;
	}
	
	void ChangeIndex(int newIndex)
	{
		newIndex = Mathf.Clamp(newIndex, 0, xpositions.Count - 1);
		
		MenuToggleSelectEvent e = new MenuToggleSelectEvent();
		e.index = newIndex;
		Events.instance.Raise(e);
	}
	
	void OnEnable()
	{
		Events.instance.AddListener<MenuToggleSelectEvent>(OnMenuToggleSelect);
	}
	
	void OnDisable()
	{
		Events.instance.RemoveListener<MenuToggleSelectEvent>(OnMenuToggleSelect);
	}
	
	void OnMenuToggleSelect(MenuToggleSelectEvent e)
	{
		index = e.index;
		index = Mathf.Clamp(index,0, xpositions.Count - 1);
	}
}
