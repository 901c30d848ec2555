// Stand-in for the Toon Boom Harmony SDK's renderer components: HarmonyRenderer keeps the tint it draws with; HarmonyCamera is switched on and off (enabled).
using UnityEngine;

public class HarmonyRenderer : MonoBehaviour {
	public Color color = Color.white;
}

public class HarmonyCamera : MonoBehaviour {
}
