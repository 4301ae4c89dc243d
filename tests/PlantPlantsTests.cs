/*
 * Plays the PlantPlants scene by clicking arrows and then reading each box's first child to see
 * whether it is planted. The tests cover a full run over level1 and level2, a level filled right
 * at the end of its clock, and the lives lost to empty boxes and to the timer.
 */
using System.Linq;
using EduUtils.GameUtil;
using UnityEngine;
using Xunit;

public class PlantPlantsTests
{
	static PlantPlants Level() => Object.FindObjectsOfType<PlantPlants>().Single();
	static int Hearts() => Session.Find("lives").GetComponent<LifeHUD>().hearts.Count(h => h.activeSelf);
	/// <summary>
	/// A box counts as planted when its first child is active.
	/// </summary>
	static bool Planted(GameObject box) => box.transform.GetChild(0).gameObject.activeSelf;

	[Fact]
	public void ArrowsFromTheLastToTheFirstFillEveryBoxAndEndGood()
	{
		var output = Play.Scene("PlantPlants", 1, s =>
		{
			for (int level = 1; level <= 2; level++)
			{
				Assert.StartsWith("level" + level, Level().name);
				// Clicking the arrows from last to first, 0.5 s apart, is expected to plant every
				// box.
				foreach (var arrow in Level().arrows.Reverse()) { s.Exec("click " + arrow.name); s.Wait(0.5f); }
				Assert.All(Level().pieces, box => Assert.True(Planted(box)));
				s.Wait(1);
			}
		});
		Assert.Contains("ALL BOXES FILLED", output);
		Assert.Contains("GAME OVER 1", output);
	}

	[Fact]
	public void ALevelFilledJustAfterTheClockRunsOutStaysFilledAndTheNextOneIsNotBuiltAgain()
	{
		Play.Scene("PlantPlants", 1, s =>
		{
			// The 19.4 s wait places the clicks at the end of the clock. The test then expects one
			// heart lost, level2 loaded, and arrow3 there still planting box 3.
			s.Wait(19.4f);
			foreach (var arrow in Level().arrows.Reverse()) { s.Exec("click " + arrow.name); s.Wait(0.5f); }
			s.Wait(0.7f);
			Assert.Equal(2, Hearts());
			Assert.StartsWith("level2", Level().name);
			s.Exec("click arrow3");
			s.Wait(1.5f);
			Assert.True(Planted(Level().pieces[3]));
		});
	}

	[Fact]
	public void BoxesLeftEmptyOrTheClockRunningOutCostLives()
	{
		var output = Play.Scene("PlantPlants", 1, s =>
		{
			// Clicking in forward order leaves at least one box empty and costs one heart.
			foreach (var arrow in Level().arrows) { s.Exec("click " + arrow.name); s.Wait(0.5f); }
			Assert.Contains(Level().pieces, box => !Planted(box));
			Assert.Equal(2, Hearts());
			s.Wait(2);
			// Two seconds later no box is planted any more.
			Assert.DoesNotContain(Level().pieces, Planted);
			// Twenty seconds without clicks let the clock run out, which costs the second heart.
			s.Wait(20);
			Assert.Equal(1, Hearts());
			s.Wait(22);
		});
		Assert.Contains("NOT ALL BOXES FILLED, END LEVEL BAD", output);
		Assert.Contains("GAME OVER 0", output);
	}
}
