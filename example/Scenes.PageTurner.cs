using UnityEngine;

public static partial class Scenes
{
	/// <summary>The page-turner test scene: a camera, the hidden indicator cube and the PageTurner, which swaps pSceneTestA and pSceneTestB on Fire1.</summary>
	public static void PageTurnerScene()
	{
		MainCamera();
		GameObject cube = Child("Indicator Cube", null, Vector3.zero, typeof(MeshRenderer));
		cube.SetActive(false);
		Child("Page Turner", null, Vector3.zero, typeof(PageTurner)).GetComponent<PageTurner>().indicCube = cube;
	}
}
