// Stand-in for the small part of the Unity editor that CameraAspect reflects on: the main game view's size (here the screen's).
namespace UnityEditor {

	class GameView {

		// Found by CameraAspect.GetMainGameViewSize through reflection (NonPublic | Static).
		static object GetSizeOfMainGameView()
		{
			return new UnityEngine.Vector2(UnityEngine.Screen.width, UnityEngine.Screen.height);
		}
	}
}
