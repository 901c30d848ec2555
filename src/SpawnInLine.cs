using UnityEngine;

/// <summary>
/// A counter shown as a row of numToGen icons, spacing apart along x; the first dispValue of them
/// are visible. Starts at, and ResetValue returns to, startValue.
/// </summary>
public class SpawnInLine : MonoBehaviour {

	public GameObject prefab;
	public int numToGen = 3;
	public int startValue;
	public float spacing = 1f;

	private GameObject[] icons;
	private int current;

	public int dispValue {
		get { return current; }
		set {
			current = value;
			if (icons == null) {
				MakeIcons ();
			}
			for (int i = 0; i < icons.Length; i++) {
				icons[i].SetActive (i < value);
			}
		}
	}

	void Awake () {
		dispValue = startValue;
	}

	public void ResetValue () {
		dispValue = startValue;
	}

	void MakeIcons () {
		icons = new GameObject[numToGen];
		for (int i = 0; i < numToGen; i++) {
			icons[i] = Instantiate (prefab, transform.position, Quaternion.identity) as GameObject;
			icons[i].transform.parent = transform;
			icons[i].transform.localPosition = new Vector3 (i * spacing, 0, 0);
		}
	}
}
