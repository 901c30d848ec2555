// Stand-in for Unity's Camera: nothing is drawn; it keeps its settings and does the orthographic
// screen/world conversions (camera rotation ignored), plus the engine's pick under the pointer.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public bool orthographic = true;
		public float orthographicSize = 5f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public RenderTexture targetTexture;

		float m_Aspect; // 0: follow the screen

		// The first enabled camera on an active object tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (Object o in Object.FindObjectsOfType(typeof(Camera)))
				{
					Camera c = (Camera)o;
					if (c.enabled && c.gameObject.tag == "MainCamera")
						return c;
				}
				return null;
			}
		}

		public float aspect
		{
			get { return m_Aspect > 0f ? m_Aspect : (float)Screen.width / Screen.height; }
			set { m_Aspect = value; }
		}

		public float pixelWidth { get { return Screen.width; } }
		public float pixelHeight { get { return Screen.height; } }

		public void Render() { }

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 cam = transform.position;
			return new Vector3(cam.x + (position.x / pixelWidth - 0.5f) * 2f * orthographicSize * aspect,
				cam.y + (position.y / pixelHeight - 0.5f) * 2f * orthographicSize, cam.z + position.z);
		}

		// z is the distance in front of the camera.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 cam = transform.position;
			return new Vector3(((position.x - cam.x) / (2f * orthographicSize * aspect) + 0.5f) * pixelWidth,
				((position.y - cam.y) / (2f * orthographicSize) + 0.5f) * pixelHeight, position.z - cam.z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane)), Vector3.forward);
		}

		// Engine hook for OnMouseDown: the nearest object under the pointer seen by Camera.main, from the 3D
		// box colliders the pointer ray hits and the 2D colliders holding the pointer's world point.
		internal static GameObject PickObject(Vector3 screenPos)
		{
			Camera cam = main;
			if (cam == null)
				return null;
			float camZ = cam.transform.position.z, bestDepth = float.PositiveInfinity;
			GameObject best = null;
			RaycastHit hit;
			if (Physics.Raycast(cam.ScreenPointToRay(screenPos), out hit) && hit.point.z - camZ <= cam.farClipPlane)
			{
				best = hit.collider.gameObject;
				bestDepth = hit.point.z - camZ;
			}
			Vector2 point = cam.ScreenToWorldPoint(screenPos);
			foreach (Collider2D c in Physics2D.Colliders())
			{
				float depth = c.transform.position.z - camZ;
				if (depth >= 0f && depth <= cam.farClipPlane && depth < bestDepth && c.Contains(point))
				{
					best = c.gameObject;
					bestDepth = depth;
				}
			}
			return best;
		}
	}
}
