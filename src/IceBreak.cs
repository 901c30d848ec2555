/*
 * Breaks an object apart after enough collisions. Each collision takes 5 from health, and health
 * must drop below zero, so the default of 50 breaks on the 11th hit. Breaking disables the
 * collider, spawns the pieces prefab, pushes every piece along this body's velocity, freezes and
 * hides the original, and plays the optional sound.
 */
using UnityEngine;

public class IceBreak : MonoBehaviour {
	
	public Transform piecesPrefab;
	public float health = 50.0f;
	
	PolygonCollider2D coll;
	bool broke;
	
	public AudioSource audioSource;

	void Start () {
	
		coll = GetComponent(typeof(PolygonCollider2D)) as PolygonCollider2D;
	
	}
	
	void Update () {
	
	}
	
	void OnCollisionEnter2D(Collision2D collision)
	{
		if(!broke)
		{
			health -= 5.0f;
			
			if(health < 0.0f)
			{
				coll.enabled = false;
				GameObject piecesAudio = (Instantiate(piecesPrefab, transform.position, transform.rotation) as Transform).gameObject;
				
				Rigidbody2D piece;
				System.Object[] pieces = piecesAudio.GetComponentsInChildren(typeof(Rigidbody2D));
				
				for(int i = 0; i < pieces.Length; i++)
				{
					piece = pieces[i] as Rigidbody2D;
					
					// The force is 30 times this body's velocity at the moment of impact, so the
					// pieces carry on in the direction the whole object was moving.
					piece.AddForce(rigidbody2D.velocity * 30.0f);	
				}
				
				// The pieces are parented here so that OnDisable destroys them together with any
				// other children.
				piecesAudio.transform.parent = transform;
				
				rigidbody2D.isKinematic = true;
				
				renderer.enabled = false;
				broke = true;
				
				if(audioSource != null)
				{
					audioSource.Play();
				}
			}
		}
	}
	
	void OnDisable()
	{
		foreach (Transform child in transform) {
			Destroy(child.gameObject);
		}
	}
}
