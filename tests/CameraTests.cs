/*
 * Checks the camera setup scripts and the PageTurner test scene. OrthoCameraSetter and
 * CameraAspect are added to a hand-built scene and checked after one step. The PageTurner scene is
 * driven by clicks at (512, 384), with game time run between them to test its rest period and its
 * page swaps.
 */
using UnityEngine;
using Xunit;

public class CameraTests : EngineTest
{
	[Fact]
	public void OrthoCameraSetterAndCameraAspectSetTheirCamerasAtStart()
	{
		Camera ortho = null, wide = null;
		EngineHost.Scene(() =>
		{
			ortho = Scenes.MainCamera();
			ortho.orthographic = false;
			var setter = ortho.gameObject.AddComponent<OrthoCameraSetter>();
			setter.targetWidth = 800; setter.targetHeight = 600;
			wide = new GameObject("UI Camera", typeof(Camera), typeof(CameraAspect)).GetComponent<Camera>();
		});
		EngineHost.Step();
		Assert.True(ortho.orthographic);
		Assert.Equal(300f, ortho.orthographicSize);
		// For an 800 by 600 target, orthographicSize is half the height, 300, and the camera sits
		// over the target's centre (400, 300) at z -1500.
		Assert.Equal(new Vector3(400, 300, -1500), ortho.transform.position);
		Assert.Equal(new Vector2(800, 600), OrthoCameraSetter.screenSize);
		Assert.Equal(0.75f, wide.aspect);
	}

	[Fact]
	public void GameViewSizeIsTheScreenSizeThroughTheEditorAssembly()
	{
		EngineHost.SetScreen(640, 480);
		Assert.Equal(new Vector2(640, 480), CameraAspect.GetMainGameViewSize());
	}

	[Fact]
	public void PageTurnerSwapsTheTestPagesOnFire1AfterARest()
	{
		EngineHost.LoadScene("PageTurner");
		GameObject cube = Object.FindObjectOfType<PageTurner>().indicCube;
		EngineHost.Step();
		Assert.NotNull(GameObject.Find("pSceneTestA(Clone)"));
		// A click right after start is ignored: page A stays and the indicator cube stays hidden.
		EngineHost.Click(512, 384);
		Assert.NotNull(GameObject.Find("pSceneTestA(Clone)"));
		Assert.False(cube.activeSelf);

		EngineHost.Run(2);
		// After 2 s of rest, a click removes page A and shows the cube.
		EngineHost.Click(512, 384);
		Assert.Null(GameObject.Find("pSceneTestA(Clone)"));
		Assert.True(cube.activeSelf);
		EngineHost.Run(1.5f);
		EngineHost.Click(512, 384);
		EngineHost.Run(1.35f);
		Assert.True(cube.activeSelf);
		// 1.35 s after the next click the cube is still shown and page B is not there yet; by 1.55
		// s page B is in and the cube is hidden.
		Assert.Null(GameObject.Find("pSceneTestB(Clone)"));
		EngineHost.Run(0.2f);
		Assert.False(cube.activeSelf);
		Assert.NotNull(GameObject.Find("pSceneTestB(Clone)"));

		EngineHost.Click(512, 384);
		EngineHost.Run(3.2f);
		Assert.Null(GameObject.Find("pSceneTestB(Clone)"));
		// 3.2 s after a further click, page B has been replaced by page A again.
		Assert.NotNull(GameObject.Find("pSceneTestA(Clone)"));
	}

	[Fact]
	public void PageTurnerHeldPastTheRestKeepsOnePage()
	{
		EngineHost.LoadScene("PageTurner");
		EngineHost.Run(2.1f);
		EngineHost.MouseDown(512, 384);
		EngineHost.Run(3.2f);
		EngineHost.MouseUp();
		EngineHost.Run(3.5f);
		// Holding the button through 3.2 s still leaves exactly one pSceneTest page once it
		// settles.
		Assert.Single(EngineHost.SceneObjects, g => g.name.StartsWith("pSceneTest"));
	}
}
