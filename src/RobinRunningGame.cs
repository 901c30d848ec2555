using UnityEngine;

/// <summary>
/// Running game state: health starts at 10 and a game over forces it to 0.
/// </summary>
public class RobinRunningGame : MonoBehaviour
{
	int health = 10;
	bool gameOver = false;
	public Sequence runningSequence;
	public Sequence tripAndEatSequence;
	public Sequence sitDownSequence;
	public Sequence sitDownGetUpSequence;
	public Sequence successSequence;

	// Use this for initialization
	void Start ()
	{
	
	}

	// reset to 10 health
	void ResetGame ()
	{
		health = 10;
		gameOver = false;
	}

	// when passes out
	void GameOver ()
	{
		health = 0;
		gameOver = true;
	}

	// Update is called once per frame
	void Update ()
	{
	
	}
}
