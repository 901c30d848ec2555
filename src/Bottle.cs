/*
 * Keeps a draggable bottle lined up in a row beside its manager and, when a drag ends near a
 * burning fire, puts that fire out. Init must run before the first Update, since it supplies the
 * manager and the fire set and assigns the row slot. Update eases an unselected bottle toward its
 * slot. A release within reach of an unextinguished fire spot plays the pour sequence, tells the
 * fire array, leaves the manager's list and destroys the bottle.
 */
using UnityEngine;

public class Bottle : MonoBehaviour {

	private FireArray fireArray;
	public Vector3 animationOffset;
	public Sequence BottlePourSequence;

	private DragWithMouse dragWithMouse;
	private BottleManager bottleManager;
	/// <summary>
	/// Largest distance, measured in x and y only, at which a released bottle can reach a fire
	/// target.
	/// </summary>
	private float maxDistance = 6;
	private int index = -1;

	void Awake(){
		dragWithMouse = GetComponent<DragWithMouse>();
	}

	public void Init(BottleManager bottleManager, FireArray fireArray){
		this.bottleManager = bottleManager;
		this.fireArray = fireArray;
		// The slot is the bottle's position in the shared list, so the first bottle gets 0, the
		// next 1, and so on.
		bottleManager.bottleList.Add(this);
		index = bottleManager.bottleList.Count-1;
	}
	public void ReStack(){
		index = bottleManager.bottleList.IndexOf(this);
	}

	void Update(){
		if(!dragWithMouse.IsSelected()){
			if(index != -1){
				// Slots sit 8 units apart to the left of the manager, so index 2 targets the
				// manager position minus 16 in x.
				transform.position = MathHelper.CapLerp(transform.position, bottleManager.transform.position - new Vector3(8 * index,0,0), 5);	
			}
		}
	}
	
	public void OnDragReleased(){
		Debug.Log("OnDragReleased");
		// Only the first close enough burning fire is put out, because the loop breaks after
		// destroying the bottle.
		foreach(FireSpot fire in fireArray.fireSpots){
			if(!fire.extinguished){
				if(Vector2.Distance(new Vector2(fire.fireTarget.position.x, fire.fireTarget.position.y), new Vector2(transform.position.x, transform.position.y)) < maxDistance){
					fire.ExtinguishFlame();
					BottlePourSequence.gameObject.SetActive(true);
					BottlePourSequence.transform.position = transform.position + animationOffset;
					BottlePourSequence.Play();
					Debug.Log("Extinguish fire");
					fireArray.ExtinguishedFire();

					bottleManager.ProperlyRemove(this);
					Destroy(gameObject);
					break;	
				}
			}
		}
		return;
	}

	void OnEnable(){
		dragWithMouse.dragReleasedEvent += OnDragReleased;
	}
	
	void OnDisable(){
		dragWithMouse.dragReleasedEvent -= OnDragReleased;
	}
}
