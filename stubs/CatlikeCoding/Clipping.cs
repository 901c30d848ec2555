// Stand-in for Catlike Coding's Clipping plug-in: a clip box (a visible window over content) and the marker for clipped elements; nothing is actually clipped.
using UnityEngine;

namespace CatlikeCoding.Clipping {

	public class ClipBox : MonoBehaviour {

		// Sizes in the box's local units, centred on its transform.
		public Vector2 boxSize = new Vector2(10f, 10f);
		public Vector2 contentSize = new Vector2(10f, 10f);

		// Shift of the visible window, in multiples of BoxedCenterRange.
		public Vector2 ViewportOffsetFactor;

		public Vector2 BoxedCenterRange {
			get { return boxSize; }
		}

		public ClipBounds ContentBounds {
			get { return new ClipBounds { extends = contentSize / 2f }; }
		}
	}

	public struct ClipBounds {
		public Vector2 extends;		// half size
	}

	public class ClippedElement : MonoBehaviour {
	}
}
