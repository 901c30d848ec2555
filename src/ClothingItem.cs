/*
 * Swaps a dragged clothing item for prepared sprites when it snaps onto its spot, and keeps at
 * most one item of each clothing type worn. Snapping hides every sprite under each replacement's
 * parent, shows the replacement, turns the item's own sprite transparent and raises an event. Any
 * other placed item of the same type hears it, makes its scroll item visible again and sends it
 * back. Dragging a placed item restores its own sprite and hides the replacements again.
 */
using UnityEngine;

/// <summary>
/// Carries the clothing type and the scroll item that was just placed, so listeners can tell
/// whether the event is their own.
/// </summary>
public class ClothingItemPlacedEvent : GameEvent{
	public ClothingType clothingType;
	public ScrollItem scrollItem;
}

public class ClothingItem : MonoBehaviour {

	public ClothingType clothingType;
	public SpriteRenderer[] replaceWithSprites;

	private ScrollItem scrollItem;
	private SnapToSpot snapToSpot;

	/// <summary>
	/// True from a snap until another item of the same type is placed.
	/// </summary>
	private bool currentlyPlaced;

	private Selectable selectable;

	// Use this for initialization
	void Awake () {
		scrollItem = GetComponent<ScrollItem>();
		snapToSpot = GetComponent<SnapToSpot>();
		selectable = GetComponent<Selectable>();
	}

	void OnEnable(){
		snapToSpot.snappedToSpotEvent += OnSnappedToSpot;
		Events.instance.AddListener<ClothingItemPlacedEvent>(OnClothingItemPlaced);
	}
	
	void OnDisable(){
		snapToSpot.snappedToSpotEvent -= OnSnappedToSpot;
		Events.instance.RemoveListener<ClothingItemPlacedEvent>(OnClothingItemPlaced);
	}

	// Use this for initialization
	void Start () {
		foreach (SpriteRenderer s in replaceWithSprites) {
			s.gameObject.SetActive(false);
		}
	}

	void OnClothingItemPlaced(ClothingItemPlacedEvent e){
		// The raising item also gets its own event, and the scroll item check makes it ignore it.
		if(e.clothingType == clothingType && e.scrollItem != scrollItem){

			if(currentlyPlaced){
				SpriteRenderer scrollSprite = scrollItem.gameObject.GetComponent<SpriteRenderer>();
				scrollSprite.color = new Color(scrollSprite.color.r,scrollSprite.color.g,scrollSprite.color.b,1.0f);
				scrollItem.Return();
				currentlyPlaced = false;
			}
		}
	}

	void OnMouseDrag(){
		if(selectable && selectable.selected){
			SpriteRenderer sprite = GetComponent<SpriteRenderer>();
			// Alpha 1 undoes the transparency set when the item snapped.
			sprite.color = new Color(sprite.color.r,sprite.color.g,sprite.color.b,1.0f);
			foreach(SpriteRenderer s in replaceWithSprites){
				s.gameObject.SetActive(false);
			}
		}
	}

	void OnSnappedToSpot(){
		Debug.Log(snapToSpot.gameObject.name + " was snapped");
		foreach(SpriteRenderer s in replaceWithSprites){

			// Inactive renderers are included, so every outfit piece under that parent is hidden,
			// including the replacement itself before it is shown again.
			Component[] childSpriteRenderers = s.transform.parent.GetComponentsInChildren(typeof(SpriteRenderer),true);

			foreach(Component c in childSpriteRenderers){
				c.gameObject.SetActive(false);
				Debug.Log("Hiding " + c.gameObject.name);
			}

			s.gameObject.SetActive(true);
		}
		SpriteRenderer sprite = GetComponent<SpriteRenderer>();
		// Alpha 0 leaves the item in place but invisible, so only the replacement sprites show.
		sprite.color = new Color(sprite.color.r,sprite.color.g,sprite.color.b,0.0f);

		currentlyPlaced = true;

		ClothingItemPlacedEvent eve = new ClothingItemPlacedEvent();
		eve.scrollItem = scrollItem;
		eve.clothingType = clothingType;
		Events.instance.Raise(eve);
	}
}
