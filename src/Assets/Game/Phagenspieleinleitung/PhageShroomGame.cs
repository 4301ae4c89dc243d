/*
 * Runs a contest between players over mushrooms. Start gives each starting mushroom its side's bug
 * prefab, grow interval and starting bugs, hands it to the matching player, then subscribes to
 * ChangedOwner on every mushroom in the scene. Each ownership change moves the mushroom between
 * players, spawns an effect, raises DoSound and checks for a player with no mushrooms.
 */
using EduUtils.Visual;
using UnityEngine;
using UnityEngine.Events;

public class PhageShroomGame : MonoBehaviour {

	public int[] playerStartCounts;
	public PhageBug[] bugPrefabs;

	public PhageShroom[] startingShrooms;
	public GameObject[] playerOvertakeEffects;
	public float[] defaultGrowInterval;
	public PhagePlayer[] players;

	public static TimeCalculator tCalc = new TimeCalculator(1, 0.5f);

	public event UnityAction<bool> GameEnded;
	public event UnityAction<int> DoSound;

	// Use this for initialization
	void Start () {

		// Add the starting bugs, initial shrooms and reference bug prefab on them and listen to owner changes
		for (int i = 0; i < startingShrooms.Length; i++) {
			startingShrooms[i].bugPrefab = bugPrefabs[i];
			// colorIndex is 1-based, so starting mushroom 0 gets color 1, which shroomChangedOwner
			// maps back to players[0].
			startingShrooms[i].colorIndex = i +1;
			startingShrooms[i].isOccupied = true;
			startingShrooms[i].growInterval = defaultGrowInterval[i];

			for(int j=0;j<playerStartCounts[i]; j++){
				startingShrooms[i].addBug(null, bugPrefabs[i]);
			}

			players[i].addShroom(startingShrooms[i]);
		}

		PhageShroom[] shrooms = FindObjectsOfType<PhageShroom>();
		
		foreach(PhageShroom tShroom in shrooms){
			tShroom.ChangedOwner += new UnityAction<PhageShroom>(shroomChangedOwner);
		}
	}

	void shroomChangedOwner(PhageShroom targetShroom){
		int i = targetShroom.colorIndex-1;
		// The previous owner is taken as the other player: new owner 1 gives 0, any other index
		// gives 1.
		int j = (i == 1 ? 0 : 1);

		players[i].addShroom(targetShroom);
		players[j].removeShroom(targetShroom);

		Instantiate(playerOvertakeEffects[i], targetShroom.transform.position, Quaternion.identity);

		if(i == 1){
			if(DoSound != null){
				DoSound(1);
			}
		}else{
			if(DoSound != null){
				DoSound(0);
			}
		}

		checkWin();
	}

	void checkWin(){
		PhagePlayer loser = null;

		// If several players have none left, the last one in the array becomes the loser.
		foreach(PhagePlayer tPlayer in players){
			if(!tPlayer.hasShroomsLeft()){
				loser = tPlayer;
			}
		}

		if(loser != null){
			foreach(PhagePlayer tPlayer in players){
				tPlayer.canMove = false;
			}
				
			if(loser.playerIndex == 0){
				Debug.Log("Player won!");
				if(GameEnded != null){
					GameEnded(true);
				}
			}else{
				Debug.Log("AI won!");
				if(GameEnded != null){
					GameEnded(false);
				}
			}

		}	
	}
}
