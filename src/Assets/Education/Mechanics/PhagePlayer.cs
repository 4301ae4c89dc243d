/*
 * Base class for both player kinds: it tracks owned shrooms and sends bugs between connected ones.
 * sendBugs starts a coroutine that spawns one bug every half second and tweens it to the target.
 * It also hooks the bug's trigger, so that when the bug reaches a shroom it is added there through
 * addBug and then destroyed.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using EduUtils.Interface;
using System.Collections.Generic;

public class PhagePlayer : MonoBehaviour
{
	public int playerIndex;
	public List<PhageShroom> ownedShrooms = new List<PhageShroom>();
	public bool canMove = true;

	private const float SEND_BUG_INTERVAL = 0.5f;

	public virtual void addShroom (PhageShroom shroom) {
		this.ownedShrooms.Add (shroom);
		shroom.isOccupied = true;
	}

	public virtual void removeShroom (PhageShroom shroom) {
		this.ownedShrooms.Remove (shroom);
	}

	public bool hasShroomsLeft () {
		return this.ownedShrooms.Count > 0;
	}

	public void sendBugs (PhageShroom from, PhageShroom to) {
		if (System.Array.IndexOf (from.connectedShrooms, to) != -1) {
			// Half the current count, rounded up, is sent: 7 bugs sends 4, and 1 bug sends 1.
			this.StartCoroutine (this.sendBugs (from, to, Mathf.CeilToInt(from.currentBugCount / 2.0f)));
		} else Debug.Log ("Cannot send bugs to un connected shroom!");
	}

	IEnumerator sendBugs (PhageShroom from, PhageShroom to, int count) {
		bool canSend = true;
		List<PhageBug> bugsOnRoad = new List<PhageBug> ();
		int sent = 0;
		while (canSend) {
			// Sending stops early if the source empties, if its bug type no longer matches
			// playerIndex, or if this player no longer owns it, for example after a capture
			// mid-send.
			if (from.currentBugCount > 0 && from.bugPrefab.type == this.playerIndex && this.ownedShrooms.Contains (from)) {
				from.currentBugCount--;
				sent++;
				PhageBug temp = Instantiate (from.bugPrefab, from.transform.position, Quaternion.identity);
				temp.transform.LookAt2D (to.transform);
				temp.transform.parent = this.gameObject.transform;
				temp.from = from;
				temp.to = to;
				temp.transform.DOMove (to.transform.position, PhageShroomGame.tCalc.calcTime (from.transform.position, to.transform.position)).SetEase(Ease.Linear);
				temp.gameObject.AddComponent<EduUtils.Events.ColliderEventSystem> ().TriggerEntered += bugCollision;
				bugsOnRoad.Add (temp);
				
				if (sent >= count)
					canSend = false;
				else {
					yield return new WaitForSeconds (SEND_BUG_INTERVAL);
				}
			} else canSend = false;
		}
	}

	void bugCollision (EduUtils.Events.ColliderEventSystem eventTarget, Collider2D other) {
		// Only a collider named physx counts as a shroom hit. The catch covers colliders that have
		// no parent.
		if (other.name != "physx")
			return;

		PhageShroom shroomTarget = null;
		try {
			shroomTarget = other.transform.parent.gameObject.GetComponent<PhageShroom> ();
		} catch {}

		PhageBug targetBug = eventTarget.GetComponent<PhageBug> ();

		// The source is skipped because each bug spawns on it.
		if (shroomTarget != null && shroomTarget != targetBug.from) {
			shroomTarget.addBug (targetBug.from, targetBug);
			Destroy (targetBug.gameObject);
		}
	}
}
