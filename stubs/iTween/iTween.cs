// Stand-in for the iTween plug-in: ValueTo (Color) and MoveTo, tweened linearly over game time.
using System;
using System.Collections;
using UnityEngine;

// Each tween is an iTween component on the target that advances in Update and removes itself.
public class iTween : MonoBehaviour
{
	bool isMove;
	float time;
	float elapsed;
	// ValueTo: "from"/"to" colours, sent each frame to the "onupdate" method of the target.
	string onUpdate;
	Color fromColor, toColor;
	// MoveTo: "position", in local space when "isLocal" is true.
	bool isLocal;
	Vector3 fromPosition, toPosition;

	// Keys match regardless of case (CenterItem passes "isLocal").
	public static Hashtable Hash(params object[] args)
	{
		var hash = new Hashtable(StringComparer.OrdinalIgnoreCase);
		for (int i = 0; i + 1 < args.Length; i += 2)
			hash[args[i]] = args[i + 1];
		return hash;
	}

	public static void ValueTo(GameObject target, Hashtable args)
	{
		var tween = Add(target, args);
		tween.onUpdate = (string)args["onupdate"];
		tween.fromColor = (Color)args["from"];
		tween.toColor = (Color)args["to"];
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		var tween = Add(target, args);
		tween.isMove = true;
		tween.isLocal = true.Equals(args["islocal"]);
		tween.fromPosition = tween.isLocal ? target.transform.localPosition : target.transform.position;
		tween.toPosition = (Vector3)args["position"];
	}

	static iTween Add(GameObject target, Hashtable args)
	{
		var tween = target.AddComponent<iTween>();
		tween.time = Convert.ToSingle(args["time"]);
		return tween;
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		float t = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
		if (isMove)
		{
			Vector3 p = Vector3.Lerp(fromPosition, toPosition, t);
			if (isLocal) transform.localPosition = p;
			else transform.position = p;
		}
		else if (onUpdate != null)
			SendMessage(onUpdate, Color.Lerp(fromColor, toColor, t), SendMessageOptions.RequireReceiver);
		if (t >= 1f) Destroy(this);
	}
}
