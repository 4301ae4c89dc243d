using UnityEngine;
using EduUtils.Visual;

namespace EduUtils.Events
{
	// Raises MouseEvent when the mouse goes down (DOWN), comes up (UP), and comes up over the object it went down on (CLICK).
	public abstract class GenericMouseEvent<T> : MonoBehaviour
	{
		public delegate void MouseDelegate(T target, MouseEventType type);
		public event MouseDelegate MouseEvent;

		protected abstract T target { get; }

		protected void OnMouseDown() { raise(MouseEventType.DOWN); }
		protected void OnMouseUp() { raise(MouseEventType.UP); }
		protected void OnMouseUpAsButton() { raise(MouseEventType.CLICK); }

		void raise(MouseEventType type)
		{
			if (MouseEvent != null) MouseEvent(target, type);
		}
	}

	public class MouseEventSystem : GenericMouseEvent<GameObject>
	{
		protected override GameObject target { get { return gameObject; } }
	}

	public class SequenceMouseEvent : GenericMouseEvent<ObjectSequence>
	{
		protected override ObjectSequence target { get { return GetComponent<ObjectSequence>(); } }
	}
}
