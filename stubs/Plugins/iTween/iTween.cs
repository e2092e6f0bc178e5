// Stand-in for the iTween plug-in: each call adds an iTween behaviour to the target that moves, scales,
// rotates or colours it (or counts a value) over "time" seconds after "delay", driven by its Update, and
// sends the onstart, onupdate and oncomplete messages that the arguments name. iTweenPath keeps its nodes.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeInQuad, easeInCubic, easeOutCubic, easeOutExpo, easeOutBack, easeInOutBack, easeOutBounce }

	string m_kind;
	Hashtable m_args;
	float m_elapsed, m_time = 1f, m_delay;
	EaseType m_ease = EaseType.easeOutExpo;
	bool m_local, m_started, m_startSent;
	Vector3 m_from, m_to;
	Vector3[] m_path;
	Color m_fromColor, m_toColor;
	object m_fromValue, m_toValue;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		// An odd trailing argument is dropped; iTween's Hash logs an error and returns null when
		// the count is odd.
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			table[args[i]] = args[i + 1];
		}
		return table;
	}

	public static void MoveTo(GameObject target, Vector3 position, float time) { MoveTo(target, Hash("position", position, "time", time)); }
	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, "move", args); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, "scale", args); }
	public static void ScaleFrom(GameObject target, Hashtable args) { Launch(target, "scalefrom", args); }
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, "rotate", args); }
	public static void RotateBy(GameObject target, Hashtable args) { Launch(target, "rotateby", args); }
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, "value", args); }
	public static void ColorTo(GameObject target, Hashtable args) { Launch(target, "color", args); }
	public static void FadeTo(GameObject target, float alpha, float time) { Launch(target, "fadeto", Hash("alpha", alpha, "time", time)); }

	public static void Stop()
	{
		foreach (iTween tween in FindObjectsOfType<iTween>())
		{
			Destroy(tween);
		}
	}

	public static void Stop(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>())
		{
			Destroy(tween);
		}
	}

	static void Launch(GameObject target, string kind, Hashtable args)
	{
		Hashtable lower = new Hashtable();
		foreach (DictionaryEntry e in args)
		{
			lower[e.Key.ToString().ToLowerInvariant()] = e.Value;
		}
		// A new tween of a kind replaces the one running on the target.
		foreach (iTween old in target.GetComponents<iTween>())
		{
			if (old.m_kind == kind && kind != "value")
			{
				Destroy(old);
			}
		}
		iTween tween = target.AddComponent<iTween>();
		tween.m_kind = kind;
		tween.m_args = lower;
		// Only "time" sets the length; a "speed" argument, which iTween turns into a time from the
		// distance, is ignored, so such a tween lasts 1 second. A "looptype" is ignored too: every
		// tween here runs once.
		tween.m_time = lower.ContainsKey("time") ? System.Convert.ToSingle(lower["time"]) : 1f;
		tween.m_delay = lower.ContainsKey("delay") ? System.Convert.ToSingle(lower["delay"]) : 0f;
		tween.m_local = lower.ContainsKey("islocal") && (bool)lower["islocal"];
		if (lower.ContainsKey("easetype"))
		{
			// Takes only an EaseType value; iTween also accepts the ease name as a string, which
			// throws an invalid cast here.
			tween.m_ease = (EaseType)lower["easetype"];
		}
		if (kind == "scalefrom")
		{
			tween.Begin();
		}
	}

	void Begin()
	{
		m_started = true;
		Transform t = transform;
		switch (m_kind)
		{
			case "move":
				m_from = m_local ? t.localPosition : t.position;
				m_path = m_args.ContainsKey("path") ? (Vector3[])m_args["path"] : null;
				m_to = m_path != null ? m_path[m_path.Length - 1] : Target(m_from, "position");
				break;
			case "scale":
				m_from = t.localScale;
				m_to = Target(m_from, "scale");
				break;
			case "scalefrom":
				m_to = t.localScale;
				m_from = Target(m_to, "scale");
				t.localScale = m_from;
				break;
			case "rotate":
				m_from = m_local ? t.localEulerAngles : t.eulerAngles;
				m_to = Target(m_from, "rotation");
				break;
			case "rotateby":
				m_from = m_local ? t.localEulerAngles : t.eulerAngles;
				m_to = m_from + Target(Vector3.zero, "amount") * 360f;
				break;
			case "value":
				m_fromValue = m_args["from"];
				m_toValue = m_args["to"];
				break;
			case "color":
				m_fromColor = CurrentColor();
				m_toColor = m_args.ContainsKey("color") ? (Color)m_args["color"] : m_fromColor;
				if (m_args.ContainsKey("r")) m_toColor.r = System.Convert.ToSingle(m_args["r"]);
				if (m_args.ContainsKey("g")) m_toColor.g = System.Convert.ToSingle(m_args["g"]);
				if (m_args.ContainsKey("b")) m_toColor.b = System.Convert.ToSingle(m_args["b"]);
				if (m_args.ContainsKey("a")) m_toColor.a = System.Convert.ToSingle(m_args["a"]);
				break;
			case "fadeto":
				m_fromColor = CurrentColor();
				m_toColor = m_fromColor;
				m_toColor.a = System.Convert.ToSingle(m_args["alpha"]);
				break;
		}
	}

	// The vector named key, or the current one with the x, y and z that the arguments give.
	Vector3 Target(Vector3 current, string key)
	{
		Vector3 v = m_args.ContainsKey(key) ? (Vector3)m_args[key] : current;
		if (m_args.ContainsKey("x")) v.x = System.Convert.ToSingle(m_args["x"]);
		if (m_args.ContainsKey("y")) v.y = System.Convert.ToSingle(m_args["y"]);
		if (m_args.ContainsKey("z")) v.z = System.Convert.ToSingle(m_args["z"]);
		return v;
	}

	Color CurrentColor()
	{
		Renderer r = GetComponentInChildren<Renderer>();
		return r != null ? r.material.color : Color.white;
	}

	void ApplyColor(Color c)
	{
		foreach (Renderer r in GetComponentsInChildren<Renderer>())
		{
			r.material.color = c;
		}
	}

	void Callback(string name, object value)
	{
		if (!m_args.ContainsKey(name))
		{
			return;
		}
		GameObject target = m_args.ContainsKey(name + "target") ? (GameObject)m_args[name + "target"] : gameObject;
		object param = m_args.ContainsKey(name + "params") ? m_args[name + "params"] : value;
		if (target != null)
		{
			target.SendMessage((string)m_args[name], param, SendMessageOptions.DontRequireReceiver);
		}
	}

	void Update()
	{
		m_elapsed += Time.deltaTime;
		if (m_elapsed < m_delay)
		{
			return;
		}
		if (!m_started)
		{
			Begin();
		}
		if (!m_startSent)
		{
			m_startSent = true;
			Callback("onstart", null);
		}
		float percent = m_time > 0f ? Mathf.Clamp01((m_elapsed - m_delay) / m_time) : 1f;
		Apply(Ease(percent));
		if (percent >= 1f)
		{
			Destroy(this);
			Callback("oncomplete", null);
		}
	}

	void Apply(float f)
	{
		Transform t = transform;
		switch (m_kind)
		{
			case "move":
				Vector3 pos = m_path != null ? OnPath(f) : Vector3.LerpUnclamped(m_from, m_to, f);
				if (m_local) t.localPosition = pos; else t.position = pos;
				break;
			case "scale":
			case "scalefrom":
				t.localScale = Vector3.LerpUnclamped(m_from, m_to, f);
				break;
			case "rotate":
				Vector3 e = new Vector3(Mathf.LerpAngle(m_from.x, m_to.x, f), Mathf.LerpAngle(m_from.y, m_to.y, f), Mathf.LerpAngle(m_from.z, m_to.z, f));
				if (m_local) t.localEulerAngles = e; else t.eulerAngles = e;
				break;
			case "rotateby":
				if (m_local) t.localEulerAngles = Vector3.LerpUnclamped(m_from, m_to, f); else t.eulerAngles = Vector3.LerpUnclamped(m_from, m_to, f);
				break;
			case "color":
			case "fadeto":
				ApplyColor(Color.Lerp(m_fromColor, m_toColor, f));
				break;
		}
		object value = null;
		if (m_kind == "value")
		{
			if (m_fromValue is Vector3)
				value = Vector3.LerpUnclamped((Vector3)m_fromValue, (Vector3)m_toValue, f);
			else if (m_fromValue is Color)
				value = Color.Lerp((Color)m_fromValue, (Color)m_toValue, f);
			else
				{ float a = System.Convert.ToSingle(m_fromValue); value = a + (System.Convert.ToSingle(m_toValue) - a) * f; }
		}
		Callback("onupdate", value);
	}

	// Along the path's nodes from the start, each leg taking an equal share of the time.
	Vector3 OnPath(float f)
	{
		List<Vector3> points = new List<Vector3>(m_path);
		points.Insert(0, m_from);
		float legs = (points.Count - 1) * Mathf.Clamp01(f);
		int leg = Mathf.Min((int)legs, points.Count - 2);
		// Straight lines between nodes; iTween's paths instead curve through the nodes as a
		// Catmull-Rom spline.
		return Vector3.Lerp(points[leg], points[leg + 1], legs - leg);
	}

	float Ease(float t)
	{
		const float s = 1.70158f;
		switch (m_ease)
		{
			case EaseType.easeInQuad: return t * t;
			case EaseType.easeInCubic: return t * t * t;
			case EaseType.easeOutCubic: t -= 1f; return t * t * t + 1f;
			case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
			case EaseType.easeOutBack: t -= 1f; return t * t * ((s + 1f) * t + s) + 1f;
			case EaseType.easeInOutBack:
				float s2 = s * 1.525f;
				t *= 2f;
				if (t < 1f) return 0.5f * (t * t * ((s2 + 1f) * t - s2));
				t -= 2f;
				return 0.5f * (t * t * ((s2 + 1f) * t + s2) + 2f);
			case EaseType.easeOutBounce:
				if (t < 1f / 2.75f) return 7.5625f * t * t;
				if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
				if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
				t -= 2.625f / 2.75f;
				return 7.5625f * t * t + 0.984375f;
		}
		return t;
	}
}

public class iTweenPath : MonoBehaviour
{
	public List<Vector3> nodes = new List<Vector3>();
}
