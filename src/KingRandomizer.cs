/*
 * Every few seconds picks one of two king animations at random and plays it. The first delay is
 * 2.5 s; later ones are 3 to 5 s.
 */
using UnityEngine;

public class KingRandomizer : MonoBehaviour {

	public AfterEffectElement kingElementA;
	public AfterEffectElement kingElementB;

	private float startingX;

	private float timer = 2.5f;

	private int nextKingType;

	// Use this for initialization
	void Start () {
		startingX = kingElementA.afterAffectAnim.transform.position.x;
	}
	
	// Update is called once per frame
	void Update () {
		timer -= Time.deltaTime;
		if(timer < 0){
			// With integer bounds the upper end is excluded, so this gives -1 or 0: 0 plays A at
			// its starting x, and -1 plays B.
			nextKingType = UnityEngine.Random.Range(-1,1);
			Vector3 currentPos = kingElementA.afterAffectAnim.transform.position;
			if(nextKingType == 0){
				currentPos.x = startingX;
			}else{
				// For B, A's animation object is shifted 3 units left of its starting x before B
				// plays.
				currentPos.x = startingX - 3.0f;
			}
			kingElementA.afterAffectAnim.transform.position = currentPos;

			if(nextKingType == 0){
				kingElementA.Play();
			}else{
				kingElementB.Play();
			}
			timer = UnityEngine.Random.Range(3.0f,5.0f);

			Debug.Log("played !");
		}
	}

	void OnEnable(){
		kingElementA.onStopEvent += OnKingElementStop;
		kingElementB.onStopEvent += OnKingElementStop;
	}
	
	void OnDisable(){
		kingElementA.onStopEvent -= OnKingElementStop;
		kingElementB.onStopEvent -= OnKingElementStop;
	}

	void OnKingElementStop(){

	}
}
