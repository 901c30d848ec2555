/*
 * Gives a 2D rigidbody an occasional nudge whenever it has nearly come to rest. A countdown in
 * Update fires after 3 seconds and then every 2.7 seconds; each time it picks a direction within 5
 * degrees of straight up. If the body is slow enough, it is pushed that way and given a new
 * torque, which FixedUpdate then applies on every physics step until the next push.
 */
using UnityEngine;

public class AddRandomForce : MonoBehaviour {
	
	public float amount = 4f;
	
	private Vector2 forceDirection;
	private Rigidbody2D rigid;
	
	private float torqueamount;
	
	private float changeDirectionTimer = 3f;
	public float changeDirectionTime = 1.5f;

	void Start () {
		Vector3 newVector = Quaternion.AngleAxis(Random.Range(0f,360f), Vector3.forward) * Vector3.up;
		forceDirection = new Vector2(newVector.x, newVector.y);
		rigid = GetComponent(typeof(Rigidbody2D)) as Rigidbody2D;
	}
	void FixedUpdate()
	{
		rigid.AddTorque(torqueamount);
	}

	void Update () {
		changeDirectionTimer -= Time.deltaTime;

		if (changeDirectionTimer < 0f)
		{
			Vector3 newVector = Quaternion.AngleAxis(Random.Range(-5f,5f), Vector3.forward) * Vector3.up;
			forceDirection = new Vector2(newVector.x, newVector.y);
			changeDirectionTimer = 2.7f;
			// Pushes only when speed is under 2 and spin is under 5, so a moving body is not
			// pushed again.
			if (rigid.velocity.magnitude < 2f && Mathf.Abs(rigid.angularVelocity) < 5f)
			{
				rigid.AddForce(forceDirection * Random.Range(90f, 100f));
				torqueamount = Random.Range(-10f, 10f);
			}
		}
	}
}
