/*
 * A computer opponent that acts on a timer. Every actionFrequency seconds, while canMove is set,
 * each of its fullest shrooms sends bugs to its emptiest eligible neighbour. Each move is stored
 * with its turn number so that checkMove can refuse to send bugs straight back along the edge they
 * just travelled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PhageAIPlayer : PhagePlayer
{
	private class AIMove
	{
		public PhageShroom from;
		public PhageShroom to;
		public int turnID;

		public AIMove (PhageShroom from, PhageShroom to, int id) {
			this.from = from;
			this.to = to;
			this.turnID = id;
		}

		public override bool Equals (object obj) {
			AIMove move = obj as AIMove;
			return	move.from == this.from && this.to == move.to ||
					move.to == this.from && this.to == move.from;
		}

		public override int GetHashCode ()
		{
			return base.GetHashCode ();
		}
	}

	public bool doAILoop = true;
	public float actionFrequency = 5.0f;
	/// <summary>
	/// Incremented after each action. Moves made during an action carry its value, and the previous
	/// action's moves carry turnCounter - 1.
	/// </summary>
	private int turnCounter = 0;
	private List<AIMove> turns = new List<AIMove>();

	// Use this for initialization
	void Start () {
		this.StartCoroutine (this.delayAI ());
	}
	
	IEnumerator delayAI () {
		while (doAILoop) {
			yield return new WaitForSeconds (this.actionFrequency);
			if	(canMove) {
				this.doAIAction ();
				this.turnCounter++;
			}
		}
	}

	void doAIAction () {
		// Every shroom tied at the maximum acts this turn; for example, counts 8, 8 and 3 make
		// both 8s send.
		int highestBugs = -1;
		foreach (PhageShroom shroom in this.ownedShrooms) {
			if (shroom.currentBugCount > highestBugs)
				highestBugs = shroom.currentBugCount;
		}

		List<PhageShroom> shroomsToMove = new List<PhageShroom> ();
		foreach (PhageShroom shroom in this.ownedShrooms) {
			if (shroom.currentBugCount == highestBugs)
				shroomsToMove.Add (shroom);
		}

		foreach (PhageShroom shroom in shroomsToMove) {
			// Starts above the 99 cap that PhageShroom keeps, so any eligible neighbour can be
			// chosen. The other top shrooms are excluded as targets.
			int lowestCount = 100;
			PhageShroom selectedShroom = null;
			foreach (PhageShroom tShroom in shroom.connectedShrooms) {
				if (tShroom.currentBugCount < lowestCount && !shroomsToMove.Contains (tShroom)
					&& checkMove(shroom, tShroom)) {
					selectedShroom = tShroom;
					lowestCount = selectedShroom.currentBugCount;
				}
			}

			if (selectedShroom != null) {
				sendBugs (shroom, selectedShroom);
				this.turns.Add (new AIMove (shroom, selectedShroom, turnCounter));
			}
		}
	}

	bool checkMove (PhageShroom shroom, PhageShroom connectedShroom) {
		AIMove move = new AIMove (shroom, connectedShroom, -1);

		// Example: if bugs went from A to B on action 3, a move from B to A is refused on action 4
		// and allowed again on action 5.
		int prevTurn = this.turnCounter - 1;
		foreach (AIMove m in this.turns) {
			if (m.from == move.to && m.to == move.from && m.turnID == prevTurn)
				return false;
		}

		return true;
	}
}
