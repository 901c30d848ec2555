using UnityEngine;

public class PageTurner : MonoBehaviour {

	/// <summary>
	/// Clicks are ignored for two seconds after start, then one second after each turn.
	/// </summary>
	private float canClickTimer = 2;
	private float restingTimer = 3;

	private GameObject currentPage;
	private bool currentlyA;

	public GameObject indicCube;

	private bool resting;
	private bool waitOneFrame;

	

	void Start () {
		this.currentPage = MonoBehaviour.Instantiate(Resources.Load("pSceneTestA")) as GameObject;
		this.currentlyA = true;
	}
	
	// Update is called once per frame
	void Update () {
		canClickTimer -= Time.deltaTime;

		// Any click while neither resting nor loading the next page destroys the page and shows the
		// indicator for three seconds.
		if(canClickTimer < 0 && Input.GetAxis ("Fire1") > 0 && !resting && !waitOneFrame) {

			
			Destroy(currentPage);
			Resources.UnloadUnusedAssets();
			indicCube.SetActive (true);
			resting = true;
			restingTimer = 3f;
			canClickTimer = 1f;
		}

		// Checked before the resting block, so the next page loads one frame after the rest ends,
		// alternating between the two prefabs.
		if(waitOneFrame) {
			if(currentlyA) {
				this.currentPage = MonoBehaviour.Instantiate(Resources.Load("pSceneTestB")) as GameObject;
				this.currentlyA = false;
			} else {
				this.currentPage = MonoBehaviour.Instantiate(Resources.Load ("pSceneTestA")) as GameObject;
				this.currentlyA = true;
			}

			waitOneFrame = false;
		}

		if(resting) {
			restingTimer -= Time.deltaTime;

			if(restingTimer < 0) {
				indicCube.SetActive (false);
				resting = false;
				waitOneFrame = true;
			}
		}


	}
}
