// The start, standing in for the engine player: makes the first scene's root object with CGameWorld, runs frames
// at a fixed step through the engine stand-in, and reads typed lines that stand in for the touch screen:
//   click PATH [N]        NGUI's OnClick on the object at PATH (also reaches UIEventListener.onClick); N: a label's
//                         N-th link (from 0), the first without it
//   type PATH TEXT        sets the text of the UIInput at PATH
//   send PATH METHOD [S]  SendMessage(METHOD [, S]) to the object at PATH
//   drag PATH X Y         NGUI's press on the object at PATH, a drag by (X, Y) pixels, the release after the frames
//   tap X Y               a finger's tap at the screen point (X, Y) pixels, through the touch plug-in
//   print                 the active objects, with their labels' texts and the positions of those off the origin
//   frames N              runs N frames
//   quit
// PATH is a hierarchy path such as "GameWorld/UI Root/loginAccountInput/m_okButton"; "NAME#N" picks the N-th (from 0)
// of the active children named NAME, as a list's rows share one name. What the game logs goes to
// standard output. After each command a few frames run, so its effects show.
using System;
using System.Text;
using System.Threading;
using UnityEngine;

static class Program
{
	const float Step = 0.05f;           // seconds of game time per frame, also waited in real time
	const int FramesAfterCommand = 10;

	static void Main(string[] args)
	{
		Console.OutputEncoding = Encoding.UTF8;
		GameObject root = new GameObject("GameWorld");
		root.AddComponent<CGameWorld>();
		Frames(FramesAfterCommand);

		string line;
		while ((line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0)
			{
				continue;
			}
			string[] words = line.Split(new char[] { ' ' }, 2);
			string rest = words.Length > 1 ? words[1] : string.Empty;
			switch (words[0])
			{
				case "quit":
					return;
				case "frames":
					int n;
					Frames(int.TryParse(rest, out n) ? n : 1);
					continue;
				case "print":
					Print();
					continue;
				case "click":
					{
						// "click PATH N": a label's N-th link (from 0), where PATH itself names no object.
						int cut = rest.LastIndexOf(' '), link = 0;
						bool linked = Lookup(rest) == null && cut > 0 && int.TryParse(rest.Substring(cut + 1), out link);
						GameObject go = Find(linked ? rest.Substring(0, cut) : rest);
						// As a touch, a click passes by an object whose collider is off (a disabled UIButton).
						Collider col = go != null ? go.GetComponent<Collider>() : null;
						if (col != null && !col.enabled) Console.WriteLine("disabled: " + go.name);
						else if (go != null) UICamera.Notify(go, "OnClick", linked ? (object)link : null);
					}
					break;
				case "type":
					{
						int cut = SplitPath(rest);
						GameObject go = Find(rest.Substring(0, cut));
						UIInput input = go != null ? go.GetComponent<UIInput>() : null;
						if (input != null) input.text = cut < rest.Length ? rest.Substring(cut + 1) : string.Empty;
						else if (go != null) Console.WriteLine("no UIInput at " + go.name);
					}
					break;
				case "send":
					{
						int cut = SplitPath(rest);
						GameObject go = Find(rest.Substring(0, cut));
						string[] call = cut < rest.Length ? rest.Substring(cut + 1).Split(new char[] { ' ' }, 2) : new string[0];
						if (go != null && call.Length > 0)
						{
							if (call.Length > 1) go.SendMessage(call[0], call[1], SendMessageOptions.DontRequireReceiver);
							else go.SendMessage(call[0], SendMessageOptions.DontRequireReceiver);
						}
					}
					break;
				case "drag":
					{
						int y = rest.LastIndexOf(' '), x = y > 0 ? rest.LastIndexOf(' ', y - 1) : -1;
						Vector2 delta = Vector2.zero;
						GameObject go = x > 0 && Point(rest.Substring(x + 1, y - x - 1), rest.Substring(y + 1), out delta) ? Find(rest.Substring(0, x)) : null;
						if (go != null)
						{
							UICamera.Notify(go, "OnPress", true);
							UICamera.Notify(go, "OnDrag", delta);
							Frames(FramesAfterCommand);
							UICamera.Notify(go, "OnPress", false);
						}
					}
					break;
				case "tap":
					{
						string[] xy = rest.Split(' ');
						Vector2 p;
						if (xy.Length == 2 && Point(xy[0], xy[1], out p))
						{
							Input.mousePosition = p;
							FingerGestures.Touch(0, p);
						}
					}
					break;
				default:
					Console.WriteLine("commands: click PATH [N] | type PATH TEXT | send PATH METHOD [ARG] | drag PATH X Y | tap X Y | print | frames N | quit");
					continue;
			}
			Frames(FramesAfterCommand);
		}
	}

	static bool Point(string x, string y, out Vector2 p)
	{
		float fx, fy;
		bool ok = float.TryParse(x, out fx) & float.TryParse(y, out fy);
		p = new Vector2(fx, fy);
		return ok;
	}

	static void Frames(int n)
	{
		for (int i = 0; i < n; ++i)
		{
			EngineLoop.Frame(Step);
			Thread.Sleep((int)(Step * 1000));
		}
	}

	// A path may hold spaces ("UI Root"): it is the longest prefix, cut at a space, that names an active object.
	static int SplitPath(string s)
	{
		for (int i = s.LastIndexOf(' '); i > 0; i = s.LastIndexOf(' ', i - 1))
		{
			if (Lookup(s.Substring(0, i)) != null)
			{
				return i;
			}
		}
		return s.Length;
	}

	static GameObject Find(string path)
	{
		GameObject go = Lookup(path);
		if (go == null)
		{
			Console.WriteLine("not found: " + path);
		}
		return go;
	}

	// A segment "NAME#N" is the N-th (from 0) active child of that name, where rows of a list share one name.
	static GameObject Lookup(string path)
	{
		string[] names = path.Split('/');
		if (path.IndexOf('#') < 0 || names[0].IndexOf('#') >= 0)
		{
			return GameObject.Find(path);
		}
		GameObject go = GameObject.Find(names[0]);
		for (int i = 1; i < names.Length && go != null; ++i)
		{
			int mark = names[i].LastIndexOf('#');
			int n = 0;
			string name = names[i];
			if (mark >= 0 && int.TryParse(names[i].Substring(mark + 1), out n))
			{
				name = names[i].Substring(0, mark);
			}
			GameObject found = null;
			foreach (Transform child in go.transform)
			{
				if (child.gameObject.activeSelf && child.name == name && n-- == 0)
				{
					found = child.gameObject;
					break;
				}
			}
			go = found;
		}
		return go;
	}

	static void Print()
	{
		foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
		{
			if (t.parent == null)
			{
				Print(t, 0);
			}
		}
	}

	static void Print(Transform t, int depth)
	{
		if (!t.gameObject.activeSelf)
		{
			return;
		}
		StringBuilder sb = new StringBuilder();
		sb.Append(' ', depth * 2).Append(t.name);
		if (t.position != Vector3.zero && t.GetComponent<UIWidget>() == null)
		{
			sb.Append(" @").Append(t.position.ToString());
		}
		UILabel label = t.GetComponent<UILabel>();
		if (label != null && !string.IsNullOrEmpty(label.text))
		{
			sb.Append(" \"").Append(label.text.Replace("\n", "\\n")).Append('"');
		}
		UIInput input = t.GetComponent<UIInput>();
		if (input != null)
		{
			sb.Append(" [input \"").Append(input.text).Append("\"]");
		}
		UISlider slider = t.GetComponent<UISlider>();
		if (slider != null)
		{
			sb.Append(" [slider ").Append(slider.sliderValue.ToString("0.00")).Append(']');
		}
		Console.WriteLine(sb.ToString());
		for (int i = 0; i < t.childCount; ++i)
		{
			Print(t.GetChild(i), depth + 1);
		}
	}
}
