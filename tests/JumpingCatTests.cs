/*
 * Plays the JumpingCat scene by clicking cheeses and reading the two-digit numbers on them. Open
 * lists the cheeses still on offer, lowest number first. The first test picks the lowest cheese
 * each time over three stages. The second picks a higher one on purpose until no hearts are left.
 * Until polls the scene and lets each click's animation finish before the next check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class JumpingCatTests
{
	static JumpingCat Game() => UnityEngine.Object.FindObjectsOfType<JumpingCat>().Single();
	static int Hearts() => Game().lifeHud.hearts.Count(h => h.activeSelf);

	/// <summary>
	/// Polls at most 100 times at 0.1 s, so up to 10 simulated seconds, and returns whether or not
	/// done became true.
	/// </summary>
	static void Until(Session s, Func<bool> done) { for (int i = 0; i < 100 && !done(); i++) s.Wait(0.1f); }

	// the cheeses whose numbers are still on them, lowest number first
	static int[] Open()
	{
		var game = Game();
		// The number is tens digit × 10 + units digit from the two digit sequences, so child
		// indexes 1 and 4 sort as 14.
		return Enumerable.Range(0, game.cheeses.Length).Where(i => game.cheeses[i].activeSelf && game.numberPlates[i].activeSelf)
			.OrderBy(i => game.numbers[i][0].CurrentChildIndex * 10 + game.numbers[i][1].CurrentChildIndex).ToArray();
	}

	[Fact]
	public void CheesesFromLowestToHighestForThreeStagesEndGood()
	{
		var output = Play.Scene("JumpingCat", 1, s =>
		{
			foreach (int cheeses in new[] { 3, 4, 5 })
				for (int left = cheeses - 1; left > 0; left--)
				{
					Until(s, () => Game().canClick);
					Assert.Equal(left, Open().Length);
					int next = Open()[0];
					s.Exec("click " + Game().cheeses[next].name);
					Assert.Equal("jump", Game().catAnimator.state);
					// The filled slot index is cheeses − left; with 3 cheeses the first click
					// fills slot 1 and the second fills slot 2.
					var slot = Game().upNumberBgs[cheeses - left].transform;
					Until(s, () => Vector3.Distance(Game().cheeseDigits[next].position, slot.position) < 0.01f);
					Assert.True(slot.gameObject.activeSelf && !Game().numberPlates[next].activeSelf);
				}
			s.Wait(3);
		});
		Assert.Contains("GAME OVER 1", output);
		Assert.DoesNotContain("BAD CLICK", output);
	}

	[Fact]
	public void AWrongCheeseCostsALife()
	{
		var output = Play.Scene("JumpingCat", 1, s =>
		{
			var tried = new List<int>();
			while (Hearts() > 0)
			{
				Until(s, () => Game().canClick);
				var open = Open();
				// Takes the first open cheese after the lowest one that has not been tried yet, or
				// −1 when there is none; in that case the lowest cheese is clicked and the tried
				// list is cleared.
				int wrong = open.Skip(1).Where(i => !tried.Contains(i)).DefaultIfEmpty(-1).First();
				int hearts = Hearts();
				if (wrong < 0) tried.Clear();
				else tried.Add(wrong);
				s.Exec("click " + Game().cheeses[wrong < 0 ? open[0] : wrong].name);
				if (wrong >= 0) Assert.Equal(hearts - 1, Hearts());
				s.Wait(3);
			}
		});
		// Splitting on the text gives one more piece than the number of matches, hence the − 1.
		Assert.Equal(3, output.Split("BAD CLICK").Length - 1);
		Assert.Contains("GAME OVER 0", output);
	}
}
