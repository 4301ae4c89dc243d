/*
 * Holds one shared, lazily created table of scores keyed by scene name; setting a scene's score
 * again replaces the earlier one.
 */
using System.Collections.Generic;

namespace EduUtils.Interface.Scorekeeping
{
	// Keeps the score of each scene.
	public class ScoreKeeper
	{
		static ScoreKeeper instance;
		Dictionary<string, int> scores = new Dictionary<string, int>();

		public static ScoreKeeper getInstance()
		{
			if (instance == null) instance = new ScoreKeeper();
			return instance;
		}

		public void setScore(string scene, int score)
		{
			scores[scene] = score;
		}
	}
}
