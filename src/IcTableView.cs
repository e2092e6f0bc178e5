using System;
using UnityEngine;

/// <summary>
/// Tile-based widget's container.
/// Auto-positions the tiles within.
/// </summary>
[ExecuteInEditMode]
[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(UIDraggablePanel))]
[RequireComponent(typeof(SpringPanel))]
public class IcTableView : UITable
{
	private UIDraggablePanel mDragPanel;
	private UIPanel mUIPanel;
	private SpringPanel mSpringPanel;
	private BoxCollider mCollider;
	private Vector4 mCachedRange = Vector4.zero;

	void Start()
	{
		base.Start();
		mDragPanel = base.gameObject.GetComponent<UIDraggablePanel>();
		mUIPanel = base.gameObject.GetComponent<UIPanel>();
		mSpringPanel = base.gameObject.GetComponent<SpringPanel>();
		mCollider = base.gameObject.GetComponent<BoxCollider>();

		mSpringPanel.target = base.transform.localPosition;

		// Cache the clip range and adjust it so that it's behind the scroll view.
		Vector4 range = mUIPanel.clipRange;
		if (mUIPanel.clipping != UIDrawCall.Clipping.None)
		{
			int bound = NGUITools.CalculateNextDepth(gameObject);
			Bounds bounds = mDragPanel.bounds;
			// Centre is pushed back in z by a quarter of the next depth so the clip sits behind
			// the cells.
			Vector3 botLeft = bounds.center + Vector3.back * (bound * 0.25f);
			Vector3 topRight = new Vector3(bounds.size.x, bounds.size.y, 0f);
			range.x = botLeft.x;
			range.y = botLeft.y;
			range.z = topRight.x;
			range.w = topRight.y;
			mUIPanel.clipRange = range;
		}

		mCachedRange = range;
		RepositionCollider(range);
	}

	// NOTE: A neat trick to make it easily clickable to drag!
	/// <summary>
	/// Re-position the collider to match the specified range, preserving Z.
	/// </summary>
	private void RepositionCollider(Vector4 range)
	{
		// Keeps the collider's z centre and depth so only the x-y area tracks the range.
		mCollider.center = new Vector3(range.x, range.y, mCollider.center.z);
		mCollider.size = new Vector3(range.z, range.w, mCollider.size.z);
	}

	public void AddCell(GameObject cell)
	{
		if (cell == null || cell.transform == null)
		{
			return;
		}
		// Add transform under Table.
		CUtil.AddChild(base.transform, cell.transform, false);
		// Re-positioning.
		Reposition();
	}

	public void RemoveCell(GameObject cell)
	{
		if (cell == null || cell.transform == null)
		{
			return;
		}
		// Remove from game world.
		CUtil.Destroy(cell);
		// Re-positioning.
		Reposition();
	}

	/// <summary>
	/// Input on the collider is passed to the drag panel only while this object is enabled and
	/// active.
	/// </summary>
	void OnPress(bool press)
	{
		if (enabled && NGUITools.GetActive(gameObject) && mDragPanel != null)
			mDragPanel.Press(press);
	}

	void OnDrag(Vector2 delta)
	{
		if (enabled && NGUITools.GetActive(gameObject) && mDragPanel != null)
			mDragPanel.Drag();
	}

	void OnScroll(float delta)
	{
		if (enabled && NGUITools.GetActive(gameObject) && mDragPanel != null)
			mDragPanel.Scroll(delta);
	}

	void LateUpdate()
	{
		base.LateUpdate();

		// Check if ClipRange changed.
		if (!mCachedRange.Equals(mUIPanel.clipRange))
		{
			mCachedRange = mUIPanel.clipRange;
			// Reposition boundaries as well.
			RepositionCollider(mCachedRange);
		}
	}
}
