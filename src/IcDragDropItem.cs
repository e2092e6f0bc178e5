/*
 * Lets an object be dragged vertically out of its parent and then either dropped onto a
 * DragDropContainer or sent back. OnEnable records the home parent and position. OnDrag lifts the
 * object under DragDropRoot.root on the first qualifying move and then follows the pointer. A
 * release in OnPress runs Drop, which reparents the object. Dragging disables any parent
 * UICenterOnChild and the object's UIDragPanelContents; Drop re-enables the centering and, when
 * sending the item back, the panel contents.
 */
using UnityEngine;

/// <summary>
/// Attaching this script to any object will let you drag it around.
/// If there is an UIDragDropContainer under the mouse when the dragged object is released,
/// it will be parented by the container, otherwise it will return to its original parent.
/// </summary>
public class IcDragDropItem : MonoBehaviour
{

    public GameObject prefab;
    	
    public bool isDragY = true;

    Transform mTrans;
    /// <summary>
    /// Captured only in OnEnable, so a return restores this position and not the position at drag
    /// start.
    /// </summary>
    Vector3 mposition;
    bool mIsDragging = false;
    bool mSticky = false;

    Transform mParent;
    // 绑定相关属性
    UICenterOnChild _center;
    private void UpdateTable()
    {
        UITable table = NGUITools.FindInParents<UITable>(gameObject);
        if (table != null)
        {
            table.repositionNow = true;
        }
    }

    void OnEnable()
    {
        mParent = mTrans.parent;
        mposition = mTrans.localPosition;
        if (_center == null)
        {
            _center = NGUITools.FindInParents<UICenterOnChild>(gameObject); ;
        }
    }

    void Drop()
    {
        // A hit object without a DragDropContainer counts as no container.
        Collider col = ((UICamera.lastHit.collider != null) ? UICamera.lastHit.collider : null);
        DragDropContainer container = (col != null) ? col.gameObject.GetComponent<DragDropContainer>() : null;

        if (container != null)
        {
            mTrans.parent = container.transform;
            // Setting parent keeps the world position, so only z is reset in the container's local
            // space.
            Vector3 pos = mTrans.localPosition;
            pos.z = 0f;
            mTrans.localPosition = pos;
        }
        else
        {
            // mParent is the parent recorded at drag start, or the one from OnEnable if no drag
            // began.
            mTrans.parent = mParent;
            mTrans.localPosition = mposition;
            
            UIDragPanelContents contents = GetComponent<UIDragPanelContents>();
            if (contents != null)
            {
                contents.enabled = true;
            }
        }

        UpdateTable();
        NGUITools.MarkParentAsChanged(gameObject);

        if (_center != null)
        {
            _center.enabled = true;
        }
    }

    System.Collections.IEnumerator DelayRun()
    {
        yield return new WaitForSeconds(0.0f);
    }

    void Awake() { mTrans = transform; }

    void OnDrag(Vector2 delta)
    {
        // Only vertical moves of more than one unit count, and touch IDs of -2 and below are
        // ignored.
        if (enabled && UICamera.currentTouchID > -2 && Mathf.Abs(delta.y) > 1 && isDragY)
        {
            if (_center != null)
            {
                _center.enabled = false;
            }

            UIDragPanelContents contents = GetComponent<UIDragPanelContents>();

            if (contents != null)
            {
                contents.enabled = false;
            }
            if (!mIsDragging)
            {
                mIsDragging = true;
                mParent = mTrans.parent;
                mTrans.parent = DragDropRoot.root;
                Vector3 pos = mTrans.localPosition;
                pos.z = 0f;
                mTrans.localPosition = pos;
                NGUITools.MarkParentAsChanged(gameObject);
            }
            else
            {
                mTrans.localPosition += (Vector3)delta;
            }
        }
    }

    void OnPress(bool isPressed)
    {
        if (enabled)
        {
            if (isPressed)
            {
                if (!UICamera.current.stickyPress)
                {
                    mSticky = true;
                    UICamera.current.stickyPress = true;
                }
            }
            else if (mSticky)
            {
                mSticky = false;
                UICamera.current.stickyPress = false;
            }

            // Cleared on press and on release, so each new drag lifts the object again; every
            // release runs Drop, even one without a drag.
            mIsDragging = false;
            if (!isPressed) Drop();
        }
    }
}
