/*
 * Plays BombTheInvisibleMan. Footprints show the man's path, and then the player bombs a lit grass
 * cell. Until polls in 0.1 s steps at most 300 times, so a condition that never comes true ends
 * after about 30 s instead of hanging. Footprints reports whether any active footprint sits beside
 * a grass cell. Lit turns the lit cells on or off the footprint path into click targets.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class BombTheInvisibleManTests
{
	static BombTheInvisibleMan Game() => UnityEngine.Object.FindObjectsOfType<BombTheInvisibleMan>().Single();

	static void Until(Session s, Func<bool> done) { for (int i = 0; i < 300 && !done(); i++) s.Wait(0.1f); }

	static bool Footprints() => Game().grasses.SelectMany(row => row.elements)
		.Any(g => g.transform.parent.Cast<Transform>().Any(t => t.name.StartsWith("footprint") && t.gameObject.activeSelf));

	// the lit cells, on the man's path or off it
	static string[] Lit(bool onPath)
	{
		var game = Game();
		// A cell counts as lit when its highlight is active and shows state 1. Its click target is
		// the cell parent's name plus "/grass".
		return Enumerable.Range(0, game.grasses.Length).SelectMany(r => Enumerable.Range(0, game.grasses[r].elements.Length)
			.Where(c => game.highlights[r][c].gameObject.activeSelf && game.highlights[r][c].CurrentChildIndex == 1
				&& game.footprintPath.Contains(game.grasses[r][c]) == onPath)
			.Select(c => game.grasses[r][c].transform.parent.name + "/grass")).ToArray();
	}

	[Fact]
	public void BombingThePathFourTimesEndsGood()
	{
		var output = Play.Scene("BombTheInvisibleMan", 1, s =>
		{
			Assert.True(Footprints());
			for (int round = 1; round <= 4; round++)
			{
				Until(s, () => Game().canClick);
				Assert.False(Footprints());
				s.Exec("click " + Lit(true).First());
				// A click locks the board, and the next round starts only once Until sees canClick
				// again.
				Assert.False(Game().canClick);
			}
			s.Wait(5);
		});
		Assert.Contains("GAME OVER 1", output);
		Assert.DoesNotContain("NO BOMB TRIGGERED", output);
	}

	[Fact]
	public void BombingOffThePathCostsALifeAndShowsThePathAgain()
	{
		var output = Play.Scene("BombTheInvisibleMan", 1, s =>
		{
			for (int lives = 2; lives >= 0; lives--)
			{
				Until(s, () => Game().canClick);
				s.Exec("click " + Lit(false).First());
				Until(s, () => Game().lifeHUD.hearts.Count(h => h.activeSelf) == lives);
				// After the last life is gone the path is not shown again, so the footprint wait
				// runs only while lives remain.
				if (lives > 0) { Until(s, Footprints); Assert.True(Footprints()); }
			}
		});
		// Splitting on a phrase gives one more piece than it has matches, so three misses give
		// four pieces.
		Assert.Equal(3, output.Split("NO BOMB TRIGGERED").Length - 1);
		Assert.Contains("GAME OVER 0", output);
	}
}
