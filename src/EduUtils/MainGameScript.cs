using UnityEngine;

// The base of each game's manager: ends the game once and logs how it ended.
public class MainGameScript : MonoBehaviour
{
	protected bool gameIsDead;

	// result: 1 good end, 0 bad end
	protected void die(int result)
	{
		if (gameIsDead) return;
		gameIsDead = true;
		Debug.Log("GAME OVER " + result);
	}
}
