/*
 * A node holding up to 99 bugs. Once occupied it grows one bug every growInterval seconds, and
 * each frame it shows its colour and two-digit count. addBug is where arriving bugs reinforce or
 * attack it, where ownership changes, and where ChangedOwner is raised.
 */
using UnityEngine;
using EduUtils.Visual;
using EduUtils.Common;
using EduUtils.Events;

public class PhageShroom : MonoBehaviour
{
	public bool isOccupied;

	[Range(0, 99)]
	public int currentBugCount;
	[Range(0, 2)]
	public int colorIndex;
	public PhageShroom[] connectedShrooms;

	public PhageBug bugPrefab;
	public ObjectSequence lastDigit, firstDigit, shroomSprite;

	private float lastGrow;
	public float growInterval = 5.0f;

	public event UnityEngine.Events.UnityAction<PhageShroom> ChangedOwner;

	// Use this for initialization
	void Start () {
		this.lastGrow = Time.time;
	}
	
	// Update is called once per frame
	void Update () {
		float currentTime = Time.time;
		// Holding lastGrow at the current time while unoccupied means the growth timer starts
		// counting only after capture.
		if (!isOccupied)
			this.lastGrow = currentTime;

		if (this.lastGrow + growInterval <= currentTime) {
			this.addBug (null, this.bugPrefab);
			this.lastGrow = currentTime;
		}

		this.renderShroom ();
	}

	void renderShroom() {
		this.shroomSprite.setCurrentChildIndex (this.colorIndex);
		if (this.currentBugCount < 10) {
			this.lastDigit.setCurrentChildIndex(this.currentBugCount);
			this.firstDigit.setCurrentChildIndex (0);
			this.firstDigit.gameObject.SetActive (false);
		} else {
			this.firstDigit.gameObject.SetActive(true);
			this.lastDigit.setCurrentChildIndex (this.currentBugCount % 10);
			// Integer division gives the tens digit: 47 shows 4 then 7. Below 10 the tens digit is
			// hidden.
			this.firstDigit.setCurrentChildIndex (Mathf.CeilToInt (this.currentBugCount / 10));
		}
	}

	public GameObject getMouseTarget () {
		return this.transform.Find ("MouseTarget").gameObject;
	}

	public void addBug (PhageShroom source, PhageBug bug) {
		// An unoccupied shroom adopts the source's colour, prefab and grow rate on its first bug.
		// A bug whose type matches the adopted prefab then raises the count.
		if (!isOccupied) {
			if (source == null)
				Debug.LogError ("If player is adding bugs to an un-occupied shroom a source shroom must be specified!");

			this.colorIndex = source.colorIndex;
			this.bugPrefab = source.bugPrefab;
			this.growInterval = source.growInterval;
			this.isOccupied = true;

			if(this.ChangedOwner != null)
				ChangedOwner(this);
		}

		if (bug.type == this.bugPrefab.type) {
			this.currentBugCount++;
		} else {
			this.currentBugCount--;
		}

		// Example: a shroom with 1 bug hit by two enemy bugs goes to 0, then -1. It is then taken
		// by the source's owner with a count of 0.
		if (this.currentBugCount < 0) {
			this.colorIndex = source.colorIndex;
			this.bugPrefab = source.bugPrefab;
			this.growInterval = source.growInterval;
			this.currentBugCount = 0;

			if(this.ChangedOwner != null)
				ChangedOwner(this);
		}

		if (this.currentBugCount > 99) {
			this.currentBugCount = 99;
		}
	}
}
