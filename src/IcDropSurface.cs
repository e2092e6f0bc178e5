/*
 * Accepts dropped DragDropItem objects by copying them under this surface at its origin, then
 * destroying the dropped original.
 */
using UnityEngine;

public class IcDropSurface : MonoBehaviour
{
    // 부위.
    public EEquipPart equipPart;

    void OnDrop( GameObject go )
    {
        DragDropItem dragDropItem = go.GetComponent<DragDropItem>();
        // Objects without a DragDropItem are ignored and left in place.
        if ( null != dragDropItem )
        {
            GameObject clone = NGUITools.AddChild( this.gameObject, dragDropItem.gameObject );
            clone.name = go.name;

            Transform tClone    = clone.transform;
            tClone.localPosition    = new Vector3( 0.0f, 0.0f, -1.0f );

            NGUITools.Destroy( go );
            go  = null;
        }
    }
}
