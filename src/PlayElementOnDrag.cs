/*
 * Plays the element each time DragWithMouse reports a drag starting.
 */
using UnityEngine;

public class PlayElementOnDrag : MonoBehaviour
{
	public Element elementToPlay;
	public DragWithMouse dragWithMouse;
	
	/// <summary>
	/// Resolving here, before OnEnable subscribes, keeps dragWithMouse set when the handler is
	/// attached.
	/// </summary>
	void Awake()
	{
		if(!elementToPlay)
		{
			elementToPlay = GetComponent<Element>();
		}
		if(!dragWithMouse)
		{
			dragWithMouse = GetComponent<DragWithMouse>();
		}
	}
	
	void OnStartedDragging()
	{
		elementToPlay.Play();
	}
	
	void OnEnable()
	{
		dragWithMouse.startedDragEvent += OnStartedDragging;
	}
	
	void OnDisable()
	{
		dragWithMouse.startedDragEvent -= OnStartedDragging;
	}
}
