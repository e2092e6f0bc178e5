// Stand-in for NGUI's widgets (UIWidget, UILabel, UISprite, UITexture) and their atlas and font: nothing
// is drawn; each widget keeps its text, colour, sprite, depth and size (NGUI's size is the transform's
// scale; relativeSize is the content's size in those units). The art is missing: a label's font and a
// sprite's atlas are blank placeholders, shared, as a prefab's widget would carry them; an atlas and a font have a blank
// material (a label takes its font's).
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	public Color color = Color.white;
	public int depth;
	public Pivot pivot = Pivot.Center;
	public Material material;
	protected UIPanel mPanel;

	public float alpha
	{
		get { return color.a; }
		set { Color c = color; c.a = value; color = c; }
	}

	public Transform cachedTransform
	{
		get { return transform; }
	}

	// From the pivot to the top-left corner, in parts of the size: x 0 (left) to 1 (right), y 0 (top)
	// to 1 (bottom).
	public Vector2 pivotOffset
	{
		get
		{
			int p = (int)pivot;
			return new Vector2((p % 3) * 0.5f, (p / 3) * 0.5f);
		}
	}

	public virtual Vector2 relativeSize
	{
		get { return Vector2.one; }
	}

	public virtual void MakePixelPerfect()
	{
	}

	// The geometry that a renderer would draw: none here.
	public virtual void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
	{
	}
}

public class UILabel : UIWidget
{
	public enum Effect { None, Shadow, Outline }

	public string text = "";
	public UIFont font = UIFont.Blank;
	public Effect effectStyle;
	public Color effectColor = Color.black;
	public int lineWidth;
	public int maxLineCount;
	public bool multiLine = true;
	public bool password;
	public bool showLastPasswordChar;
	public bool shrinkToFit;
	public bool supportEncoding = true;
	public bool orinalSize;
	public string textKey;
	public System.Enum mNameType;
	// Where the text's inline graphics stand: none, as no glyph is laid out.
	public BetterList<Vector3> graphInfo = new BetterList<Vector3>();

	// NGUI draws a label with its font's material.
	public UILabel() { material = font.material; }

	// The text's size in font units: a wide (CJK) character is one unit wide, any other half a unit,
	// and each line one unit high.
	public override Vector2 relativeSize
	{
		get
		{
			string[] lines = (text ?? "").Split('\n');
			float width = 0f;
			foreach (string line in lines)
			{
				float w = 0f;
				foreach (char c in line)
				{
					w += c >= 0x2E80 ? 1f : 0.5f;
				}
				width = Mathf.Max(width, w);
			}
			return new Vector2(width, lines.Length);
		}
	}

	// The text's width in the parent's units.
	public float wight
	{
		get { return relativeSize.x * cachedTransform.localScale.x; }
	}

	// A click on a label with links ([u...] ... [U], a rich text's #u) tells the objects above it the label's
	// mNameType (ProcessNameType) and the hit link's index among the label's links (ProcessNameIndex), as a chat
	// row takes it. No glyph is laid out, so the click's value names the link: the first without one.
	void OnClick()
	{
		OnClick(0);
	}

	void OnClick(int link)
	{
		int links = 0;
		for (int i = (text ?? "").IndexOf("[u", System.StringComparison.Ordinal); i >= 0; i = text.IndexOf("[u", i + 2, System.StringComparison.Ordinal))
		{
			links++;
		}
		if (mNameType != null && link >= 0 && link < links)
		{
			gameObject.SendMessageUpwards("ProcessNameType", mNameType, SendMessageOptions.DontRequireReceiver);
			gameObject.SendMessageUpwards("ProcessNameIndex", link, SendMessageOptions.DontRequireReceiver);
		}
	}
}

public class UISprite : UIWidget
{
	public enum Type { Simple, Sliced, Tiled, Filled }

	public UIAtlas atlas = UIAtlas.Blank;
	public string spriteName;
	public Type type;
	public float fillAmount = 1f;

	// Left, bottom, right and top borders of a sliced sprite.
	public Vector4 border
	{
		get
		{
			UIAtlas.Sprite sp = atlas != null ? atlas.GetSprite(spriteName) : null;
			if (sp == null)
			{
				return Vector4.zero;
			}
			return new Vector4(sp.inner.xMin - sp.outer.xMin, sp.inner.yMin - sp.outer.yMin, sp.outer.xMax - sp.inner.xMax, sp.outer.yMax - sp.inner.yMax);
		}
	}

	public Rect outerUV
	{
		get
		{
			UIAtlas.Sprite sp = atlas != null ? atlas.GetSprite(spriteName) : null;
			return sp != null ? sp.outer : new Rect(0f, 0f, 1f, 1f);
		}
	}
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
	public Rect uvRect = new Rect(0f, 0f, 1f, 1f);
}

public class UIAtlas : MonoBehaviour
{
	public class Sprite
	{
		public string name = "Unity Bug";
		public Rect outer = new Rect(0f, 0f, 1f, 1f);
		public Rect inner = new Rect(0f, 0f, 1f, 1f);
	}

	public Material spriteMaterial = new Material(Shader.Find("Unlit/Transparent Colored"));
	public List<Sprite> spriteList = new List<Sprite>();
	Dictionary<string, Sprite> m_blanks = new Dictionary<string, Sprite>();
	static UIAtlas s_blank;

	internal static UIAtlas Blank
	{
		get { return s_blank != null ? s_blank : (s_blank = BlankAsset.Make<UIAtlas>("blank atlas")); }
	}

	// The atlas's art is missing: an unknown name gets a blank sprite of that name.
	public Sprite GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name))
		{
			return null;
		}
		Sprite sp = spriteList.Find(s => s.name == name);
		if (sp == null && !m_blanks.TryGetValue(name, out sp))
		{
			sp = new Sprite();
			sp.name = name;
			m_blanks[name] = sp;
		}
		return sp;
	}
}

public class UIFont : MonoBehaviour
{
	public int size = 20;
	public int verticalSpacing;
	public Font dynamicFont;
	public bool premultipliedAlpha;
	public Material material = new Material(Shader.Find("Unlit/Dynamic Font"));
	static UIFont s_blank;

	internal static UIFont Blank
	{
		get
		{
			if (s_blank == null)
			{
				s_blank = BlankAsset.Make<UIFont>("blank font");
				s_blank.dynamicFont = new Font();
			}
			return s_blank;
		}
	}
}

static class BlankAsset
{
	// A blank asset object, kept across level loads as an asset would be.
	internal static T Make<T>(string name) where T : Component
	{
		GameObject go = new GameObject(name);
		Object.DontDestroyOnLoad(go);
		return go.AddComponent<T>();
	}
}
