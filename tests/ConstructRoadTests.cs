/*
 * Plays ConstructRoad, whose component is CondtructRoad. Clicking a road tile opens a box showing
 * a set of word parts, and clicking the part its word lacks clears the tile's dirt. Asked reads
 * which set the box shows and the name of the missing part. These build the "set{n}/{part}" click
 * target, where n counts from 1.
 */
using System.Linq;
using EduUtils.GameUtil;
using UnityEngine;
using Xunit;

public class ConstructRoadTests
{
	static CondtructRoad Game() => Object.FindObjectsOfType<CondtructRoad>().Single();
	static int Hearts() => Game().lifeHUD.hearts.Count(h => h.activeSelf);

	// the set shown in the box, and the name of the part missing from its word
	static (int set, string part) Asked()
	{
		var game = Game();
		int set = (int)game.sets.CurrentChildIndex;
		return (set, game.setWordParts[set][(int)game.setWordSequences[set].CurrentChildIndex].name);
	}

	[Fact]
	public void ClearingEveryTileOfTheRoadSendsTheAntsAndEndsGood()
	{
		var output = Play.Scene("ConstructRoad", 1, s =>
		{
			// goodPathElements shrinks as tiles are cleared, so the loop ends when the road is
			// done.
			while (Game().goodPathElements.Count > 0)
			{
				var tile = Game().goodPathElements[0];
				s.Exec("click " + tile.name);
				var (set, part) = Asked();
				s.Exec($"click set{set + 1}/{part}");
				s.Wait(1);
				Assert.False(tile.transform.Find("dirt").gameObject.activeSelf);
				Assert.False(Game().box.activeSelf);
			}
			s.Wait(8);
			// Eight seconds later every ant has passed the exit sign's x.
			Assert.All(Game().ants, ant => Assert.True(ant.position.x > Game().exitSign.position.x));
		});
		Assert.Contains("PATH FOUND", output);
		Assert.Contains("GAME OVER 1", output);
		Assert.DoesNotContain("BAD CLICK", output);
	}

	[Fact]
	public void AWrongPartCostsALife()
	{
		var output = Play.Scene("ConstructRoad", 1, s =>
		{
			for (int lives = 2; lives >= 0; lives--)
			{
				s.Exec("click tile_2_2");
				var (set, part) = Asked();
				// Any clickable in the set whose name differs from the asked part is a wrong
				// answer.
				var wrong = Game().setClickables[set].elements.First(c => c.name != part);
				s.Exec($"click set{set + 1}/{wrong.name}");
				// Each wrong part hides one heart and closes the box, and the third one ends the
				// game.
				Assert.Equal(lives, Hearts());
				Assert.False(Game().box.activeSelf);
			}
		});
		Assert.Equal(3, output.Split("BAD CLICK").Length - 1);
		Assert.Contains("GAME OVER 0", output);
	}
}
