using UnityEngine;

public class IcCardDrag : MonoBehaviour
{
		public bool isDragorSlider;
		public float angle = 0.5f;
		public static bool isProcess = true;
		float _ang;
		UIDragPanelContents content;
		DragDropItem item;
		// Use this for initialization
		void Start ()
		{
				content = GetComponent<UIDragPanelContents> ();
				item = GetComponent<DragDropItem> ();
		}

		/// <summary>
		/// Returns true when the drag direction is close enough to straight up, comparing the cosine
		/// of the angle from up with the cosine of the limit.
		/// </summary>
		public bool GetDrag (Vector2 delta)
		{
				Vector3 _vec = delta.normalized;
				// The dot product of a unit vector with up is the cosine of the angle between
				// them.
				_ang = Vector3.Dot (_vec, Vector3.up);
				if (_ang >= Mathf.Cos (angle))
						return true;
				return false;


		}

		public void SetDragEnable ()
		{
				// Turns dragging back on only when both components exist and this helper itself is
				// enabled.
				if (content == null || item == null || !enabled)
						return;
				content.enabled = true;
				item.enabled = true;
		}

		public void SetDropItemDisable ()
		{
				if (item != null) {
						item.isDragY = false;
				}
		}

		public void SetContentDisable ()
		{
		}
}
