/*
 * Lets a human drag from an owned shroom to a connected one to send bugs. Pressing on a shroom's
 * mouse target spawns an arrow that follows the cursor each frame. Releasing either mouse button
 * picks the connected shroom under the cursor and calls sendBugs.
 */
using UnityEngine;
using EduUtils.Events;
using EduUtils.Common;

public class PhageHumanPlayer : PhagePlayer
{
	public GameObject arrowPrefab;
	private bool isDrawing = false;
	private GameObject currentArrow;
	private float maxDistance;
	private PhageShroom originShroom;

	/// <summary>
	/// Only owned shrooms get the mouse handler, so drags can start only from them; removeShroom
	/// detaches it again.
	/// </summary>
	public override void addShroom(PhageShroom shroom) {
		base.addShroom (shroom);
		
		MouseEventSystem mouseTarget = shroom.getMouseTarget ().GetOrAddComponent<MouseEventSystem> ();
		mouseTarget.MouseEvent += shroomMouseEvent;
	}

	public override void removeShroom(PhageShroom shroom) {
		MouseEventSystem mouseTarget = shroom.getMouseTarget ().GetComponent<MouseEventSystem>();
		if(mouseTarget != null)
			mouseTarget.MouseEvent -= shroomMouseEvent;
		
		base.removeShroom (shroom);
	}

	Vector3 getMousePosition() {
		Vector3 result = EDUCam.Instance.attachedCamera.ScreenToWorldPoint(EDUCam.Instance.mousePosition);
		// z is zeroed so the point lies in the plane of the 2D colliders tested in Update.
		result.z = 0;
		return result;
	}

	void shroomMouseEvent(GameObject target, MouseEventType type) {
		if (!this.canMove)
			return;
		
		if (type == MouseEventType.DOWN && !this.isDrawing) {
			// The event comes from the MouseTarget child, so its parent holds the PhageShroom.
			GameObject parent = target.transform.parent.gameObject;
			this.originShroom = parent.GetComponent<PhageShroom> ();
			// Becomes the longest edge from the origin; the arrow is never drawn longer than this.
			this.maxDistance = -1;
			foreach (PhageShroom shroom in this.originShroom.connectedShrooms) {
				float t = Vector3.Distance (shroom.transform.position, this.originShroom.transform.position);
				if (t > this.maxDistance)
					this.maxDistance = t;
			}

			this.currentArrow = GameObject.Instantiate (arrowPrefab, this.getMousePosition (), Quaternion.identity);
			this.isDrawing = true;
		}
	}
	
	void Update () {
		if (Input.GetMouseButtonUp (0) || Input.GetMouseButtonUp (1)) {
			if (this.isDrawing) {
				this.isDrawing = false;
				Destroy (this.currentArrow);
				this.currentArrow = null;

				PhageShroom target = null;
				if(canMove) {
					// If the bounds of several targets contain the cursor, the last one in
					// connectedShrooms wins.
					foreach (PhageShroom shroom in this.originShroom.connectedShrooms) {
						if (shroom.getMouseTarget ().GetComponent<BoxCollider2D> ().bounds.Contains (this.getMousePosition())) {
							target = shroom;
						}
					}
					if (target != null) {
						sendBugs(this.originShroom, target);
					} else Debug.Log ("Found no target for origin: " + originShroom.name);
				}
			}
		}

		if (this.isDrawing) {
			this.currentArrow.transform.LookAt2D (this.getMousePosition ());
			float currentDistance = Vector3.Distance (this.currentArrow.transform.position, this.getMousePosition ());
			// Clamp example: with maxDistance 4 and the cursor 6 away, the arrow is drawn at
			// length 4.
			float drawnDistance = this.maxDistance;
			if (currentDistance < drawnDistance)
				drawnDistance = currentDistance;

			this.currentArrow.transform.localScale = new Vector3 (drawnDistance / 3.49f, 1.0f, 1);
		}
	}
}
