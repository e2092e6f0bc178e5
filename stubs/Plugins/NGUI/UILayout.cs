// Stand-in for NGUI's layout side: UIGrid and UITable place their children, UIPanel keeps its clipping,
// UIDraggablePanel and SpringPanel move a panel's contents; UIRoot, UIStretch, UICenterOnChild and the
// drag-and-drop example scripts keep their settings. Sizes come from the widgets' relativeSize and scale.
using System.Collections.Generic;
using UnityEngine;

public class UIDrawCall : MonoBehaviour
{
	public enum Clipping { None, HardClip, AlphaClip, SoftClip }
}

public class UIPanel : MonoBehaviour
{
	public float alpha = 1f;
	public UIDrawCall.Clipping clipping;
	// Centre x, y and size x, y of the clipped area.
	public Vector4 clipRange;
	public bool widgetsAreStatic;

	public Transform cachedTransform
	{
		get { return transform; }
	}

	// The bounds of the widgets under root, in root's space.
	internal static Bounds WidgetBounds(Transform root)
	{
		UIWidget[] widgets = root.GetComponentsInChildren<UIWidget>();
		if (widgets.Length == 0)
		{
			return new Bounds(Vector3.zero, Vector3.zero);
		}
		Matrix4x4 toRoot = root.worldToLocalMatrix;
		Bounds b = new Bounds();
		for (int i = 0; i < widgets.Length; ++i)
		{
			Vector2 size = widgets[i].relativeSize;
			Vector2 offset = widgets[i].pivotOffset;
			Matrix4x4 m = toRoot * widgets[i].cachedTransform.localToWorldMatrix;
			Vector3 topLeft = m.MultiplyPoint3x4(new Vector3(-offset.x * size.x, offset.y * size.y, 0f));
			Vector3 bottomRight = m.MultiplyPoint3x4(new Vector3((1f - offset.x) * size.x, (offset.y - 1f) * size.y, 0f));
			if (i == 0)
			{
				b = new Bounds(topLeft, Vector3.zero);
			}
			b.Encapsulate(topLeft);
			b.Encapsulate(bottomRight);
		}
		return b;
	}

	// Moves go's contents by delta; its panel's clipped area stays where it was.
	internal static void Shift(GameObject go, Vector3 delta)
	{
		go.transform.localPosition += delta;
		UIPanel panel = go.GetComponent<UIPanel>();
		if (panel != null)
		{
			Vector4 cr = panel.clipRange;
			cr.x -= delta.x;
			cr.y -= delta.y;
			panel.clipRange = cr;
		}
	}
}

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool sorted;
	public bool hideInactive = true;
	public bool repositionNow;

	void Start()
	{
		Reposition();
	}

	void Update()
	{
		if (repositionNow)
		{
			Reposition();
		}
	}

	// Places the children in cells, row by row (or column by column), maxPerLine to a line.
	public void Reposition()
	{
		repositionNow = false;
		int n = 0;
		foreach (Transform t in UITable.Children(transform, sorted, hideInactive))
		{
			int along = maxPerLine > 0 ? n % maxPerLine : n;
			int across = maxPerLine > 0 ? n / maxPerLine : 0;
			float z = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * along, -cellHeight * across, z)
				: new Vector3(cellWidth * across, -cellHeight * along, z);
			++n;
		}
	}
}

public class UITable : MonoBehaviour
{
	public enum Direction { Down, Up }
	public delegate void OnReposition();

	public int columns;
	public Direction direction;
	public Vector2 padding;
	public bool sorted;
	public bool hideInactive = true;
	public bool repositionNow;
	public OnReposition onReposition;

	internal static List<Transform> Children(Transform parent, bool sorted, bool hideInactive)
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < parent.childCount; ++i)
		{
			Transform t = parent.GetChild(i);
			if (!hideInactive || t.gameObject.activeSelf)
			{
				list.Add(t);
			}
		}
		if (sorted)
		{
			list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		}
		return list;
	}

	protected virtual void Start()
	{
		Reposition();
	}

	protected virtual void LateUpdate()
	{
		if (repositionNow)
		{
			Reposition();
		}
	}

	// Lays the children side by side by their sizes, columns to a row (0: one row), the rows going
	// down (or up), each cell padded by padding on every side.
	public void Reposition()
	{
		repositionNow = false;
		float x = 0f, y = 0f, rowHeight = 0f;
		int column = 0;
		foreach (Transform t in Children(transform, sorted, hideInactive))
		{
			Bounds b = UIPanel.WidgetBounds(t);
			Vector3 scale = t.localScale;
			Vector3 min = Vector3.Scale(b.min, scale), max = Vector3.Scale(b.max, scale);
			float top = direction == Direction.Down ? y - padding.y : y + padding.y + (max.y - min.y);
			t.localPosition = new Vector3(x + padding.x - min.x, top - max.y, t.localPosition.z);
			x += max.x - min.x + padding.x * 2f;
			rowHeight = Mathf.Max(rowHeight, max.y - min.y + padding.y * 2f);
			if (columns > 0 && ++column >= columns)
			{
				column = 0;
				x = 0f;
				y += direction == Direction.Down ? -rowHeight : rowHeight;
				rowHeight = 0f;
			}
		}
		if (onReposition != null)
		{
			onReposition();
		}
	}
}

public class UIDraggablePanel : MonoBehaviour
{
	// The axes along which the contents may move.
	public Vector3 scale = new Vector3(1f, 0f, 0f);
	bool m_hasStart;
	Vector3 m_start;

	void Awake()
	{
		m_start = transform.localPosition;
		m_hasStart = true;
	}

	// The contents' bounds in the panel's space.
	public Bounds bounds
	{
		get { return UIPanel.WidgetBounds(transform); }
	}

	public void MoveRelative(Vector3 relative)
	{
		UIPanel.Shift(gameObject, relative);
	}

	// Back to where the contents started.
	public void ResetPosition()
	{
		if (m_hasStart)
		{
			UIPanel.Shift(gameObject, m_start - transform.localPosition);
		}
	}

	public void ResetRelative()
	{
		ResetPosition();
	}

	// A finger's drag, press and wheel: there is no finger to follow.
	public void Press(bool pressed) { }
	public void Drag() { }
	public void Scroll(float delta) { }
}

public class UIDragPanelContents : MonoBehaviour
{
	public UIDraggablePanel draggablePanel;
}

// Moves a panel's contents to target: by a spring of the given strength, or evenly over ScrollTime
// seconds when DefineScroll is set; then calls onFinished.
public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();

	public Vector3 target;
	public float strength = 10f;
	public bool DefineScroll;
	public float ScrollTime = 1f;
	public OnFinished onFinished;
	float m_elapsed;
	Vector3 m_from;

	// Until it is given a target, the panel stays where it is.
	void Awake()
	{
		target = transform.localPosition;
	}

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null)
		{
			sp = go.AddComponent<SpringPanel>();
		}
		sp.target = pos;
		sp.strength = strength;
		sp.m_elapsed = 0f;
		sp.m_from = go.transform.localPosition;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}

	void Update()
	{
		Vector3 pos = transform.localPosition;
		Vector3 next;
		if (DefineScroll)
		{
			m_elapsed += Time.deltaTime;
			next = Vector3.Lerp(m_from, target, ScrollTime > 0f ? m_elapsed / ScrollTime : 1f);
		}
		else
		{
			next = Vector3.Lerp(pos, target, 1f - Mathf.Exp(-strength * Time.deltaTime));
		}
		if ((next - target).sqrMagnitude < 0.0001f)
		{
			next = target;
		}
		UIPanel.Shift(gameObject, next - pos);
		if (next == target)
		{
			enabled = false;
			if (onFinished != null)
			{
				onFinished();
			}
		}
	}
}

public class UIRoot : MonoBehaviour
{
	public int manualHeight = 720;

	public int activeHeight
	{
		get { return manualHeight; }
	}

	// Screen pixels to UI units.
	public float pixelSizeAdjustment
	{
		get { return Screen.height > 0 ? (float)activeHeight / Screen.height : 1f; }
	}
}

public class UIStretch : MonoBehaviour
{
}

public class UICenterOnChild : MonoBehaviour
{
}

public class DragDropRoot : MonoBehaviour
{
	public static Transform root;

	void Awake()
	{
		root = transform;
	}
}

public class DragDropContainer : MonoBehaviour
{
}

public class DragDropItem : MonoBehaviour
{
	public bool isDragY = true;
}
