// Stand-in for iTween: each call adds an iTween component to the target that the frame loop runs for
// the tween's time (after its delay). MoveTo moves the object to "position" over "time" (or at
// "speed"), eased by "easetype", in world or ("islocal") local space, then sends "oncomplete" by name
// (with "oncompleteparams") to "oncompletetarget" (default: the moved object). FadeTo takes the alpha
// of the renderer's material colour to "alpha". PunchScale and ShakePosition run for their time and leave the
// object as it was. A tween that starts stops a running one of the same kind on the same object; Stop
// ends the tweens of an object (and its children).
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	string kind;
	Hashtable args;
	float delayLeft;
	float time;
	float elapsed;
	bool running;
	bool stopped;
	bool isLocal;
	Vector3 fromPosition;
	Vector3 toPosition;
	float fromAlpha;
	float toAlpha;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable hash = new Hashtable(args.Length / 2);
		if (args.Length % 2 != 0)
		{
			Debug.LogError("Tween Error: Hash requires an even number of arguments!");
			return null;
		}
		for (int i = 0; i < args.Length; i += 2) hash.Add(args[i], args[i + 1]);
		return hash;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, "move", args); }

	public static void FadeTo(GameObject target, Hashtable args) { Launch(target, "fade", args); }

	public static void PunchScale(GameObject target, Hashtable args) { Launch(target, "punchscale", args); }

	public static void PunchScale(GameObject target, Vector3 amount, float time) { Launch(target, "punchscale", Hash("amount", amount, "time", time)); }

	public static void ShakePosition(GameObject target, Hashtable args) { Launch(target, "shakeposition", args); }

	public static void ShakePosition(GameObject target, Vector3 amount, float time) { Launch(target, "shakeposition", Hash("amount", amount, "time", time)); }

	public static void Stop(GameObject target, bool includechildren)
	{
		foreach (iTween tween in includechildren ? target.GetComponentsInChildren<iTween>(true) : target.GetComponents<iTween>())
			tween.Dispose();
	}

	static void Launch(GameObject target, string kind, Hashtable args)
	{
		Hashtable lowered = new Hashtable();
		foreach (DictionaryEntry e in args) lowered[((string)e.Key).ToLowerInvariant()] = e.Value;
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.args = lowered;
		tween.delayLeft = Number("delay", 0f, lowered);
		tween.time = Number("time", 1f, lowered);
	}

	static float Number(string key, float fallback, Hashtable args)
	{
		return args.Contains(key) ? Convert.ToSingle(args[key]) : fallback;
	}

	void Update()
	{
		if (stopped) return;
		float dt = Time.deltaTime;
		if (delayLeft > 0f)
		{
			delayLeft -= dt;
			if (delayLeft > 0f) return;
			dt = -delayLeft;
			delayLeft = 0f;
		}
		if (!running) TweenStart();
		elapsed += dt;
		float f = time > 0f ? Math.Min(1f, elapsed / time) : 1f;
		Apply(Ease(f));
		if (f >= 1f) TweenComplete();
	}

	void TweenStart()
	{
		running = true;
		foreach (iTween other in GetComponents<iTween>())
			if (other != this && other.running && !other.stopped && other.kind == kind) other.Dispose();
		if (kind == "move")
		{
			isLocal = args.Contains("islocal") && (bool)args["islocal"];
			fromPosition = isLocal ? transform.localPosition : transform.position;
			object position = args["position"];
			toPosition = position is Transform ? (isLocal ? ((Transform)position).localPosition : ((Transform)position).position) : position is Vector3 ? (Vector3)position : fromPosition;
			if (args.Contains("speed")) time = (toPosition - fromPosition).magnitude / Number("speed", 1f, args);
		}
		else if (kind == "fade")
		{
			fromAlpha = GetAlpha();
			toAlpha = Number("alpha", 0f, args);
		}
	}

	void Apply(float f)
	{
		if (kind == "move")
		{
			Vector3 p = fromPosition + (toPosition - fromPosition) * f;
			if (isLocal) transform.localPosition = p;
			else transform.position = p;
		}
		else if (kind == "fade") SetAlpha(fromAlpha + (toAlpha - fromAlpha) * f);
	}

	float Ease(float f)
	{
		string ease = args.Contains("easetype") ? args["easetype"].ToString().ToLowerInvariant() : "easeoutexpo";
		if (ease == "linear") return f;
		return f >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * f);
	}

	float GetAlpha()
	{
		Renderer renderer = GetComponent<Renderer>();
		return renderer != null ? renderer.material.color.a : 1f;
	}

	void SetAlpha(float alpha)
	{
		Renderer renderer = GetComponent<Renderer>();
		if (renderer == null) return;
		Color c = renderer.material.color;
		c.a = alpha;
		renderer.material.color = c;
	}

	void TweenComplete()
	{
		Dispose();
		if (!args.Contains("oncomplete")) return;
		GameObject target = args["oncompletetarget"] as GameObject ?? gameObject;
		string method = (string)args["oncomplete"];
		if (args.Contains("oncompleteparams")) target.SendMessage(method, args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
		else target.SendMessage(method, SendMessageOptions.DontRequireReceiver);
	}

	void Dispose()
	{
		stopped = true;
		Destroy(this);
	}
}
