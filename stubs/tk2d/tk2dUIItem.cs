// Stand-in for 2D Toolkit's tk2dUIItem: a button on its own collider. A press raises OnDown; a release still over it raises OnClick and sends the configured message.
// tk2d raises them from its UI manager's Update, so here they wait for the item's Update (not the engine's OnMouse messages' phase).
using System;
using UnityEngine;

public class tk2dUIItem : MonoBehaviour {

	public event Action OnDown;
	public event Action OnClick;

	// "Send message on click": sendMessageTarget.SendMessage(SendMessageOnClickMethodName, this item).
	public GameObject sendMessageTarget;
	public string SendMessageOnClickMethodName = "";

	bool pressed, released;

	void OnMouseDown()
	{
		pressed = true;
	}

	// The engine sends it only when the release is still over this item.
	void OnMouseUpAsButton()
	{
		released = true;
	}

	void Update()
	{
		if (pressed && OnDown != null)
			OnDown();
		pressed = false;
		if (!released)
			return;
		released = false;
		if (OnClick != null)
			OnClick();
		if (sendMessageTarget != null && !string.IsNullOrEmpty(SendMessageOnClickMethodName))
			sendMessageTarget.SendMessage(SendMessageOnClickMethodName, this, SendMessageOptions.RequireReceiver);
	}
}
