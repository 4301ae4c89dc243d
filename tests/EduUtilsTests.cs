/*
 * Tests EduUtils helpers without a scene, stepping Unity through Host. The constructor's
 * Host.Reset gives each test fresh state, Host.Frame runs one frame, Host.Run advances time and
 * Host.SetMouse sets the pointer. Draw takes n numbers from a Randomizer. The tests cover the
 * Randomizer's no-repeat rule, GridRep lookups, ObjectSequence, LifeHUD, ParticleSystemCleaner and
 * MouseEventSystem.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Visual;
using Xunit;

public class EduUtilsTests
{
	public EduUtilsTests() { Host.Reset(); }

	static int[] Draw(Randomizer rnd, int n) => Enumerable.Range(0, n).Select(_ => rnd.getRandom()).ToArray();

	[Fact]
	public void RandomizerDrawsEachNumberOnceUntilReset()
	{
		// Both bounds can be drawn, so 3 to 7 yields five numbers before the rule runs out.
		var rnd = new Randomizer(3, 7, false);
		Assert.Equal(new[] { 3, 4, 5, 6, 7 }, Draw(rnd, 5).OrderBy(n => n));
		Assert.False(rnd.randomRule.hasNumbersLeft());
		Assert.Equal(0, rnd.randomRule.getNumbersLeft());
		// Once all five are drawn, getRandom(false) throws InvalidOperationException.
		Assert.Throws<System.InvalidOperationException>(() => rnd.getRandom(false));

		rnd.randomRule.Reset();
		Assert.Equal(5, rnd.randomRule.getNumbersLeft());
		Assert.Equal(new[] { 3, 4, 5, 6, 7 }, Draw(rnd, 5).OrderBy(n => n));
		// After all five are drawn a second time, getRandom(true) still returns a number in range.
		Assert.InRange(rnd.getRandom(true), 3, 7);
	}

	[Fact]
	public void RandomizerOverAnArrayResetsItselfWhenExhausted()
	{
		// An array of four gives indexes 0 to 3, and twelve draws make three full rounds, each
		// using every index once.
		var rnd = new Randomizer(new GameObject[4]);
		int[] drawn = Draw(rnd, 12);
		for (int round = 0; round < 3; round++)
			Assert.Equal(new[] { 0, 1, 2, 3 }, drawn.Skip(round * 4).Take(4).OrderBy(n => n));
	}

	[Fact]
	public void RandomizerRemoveBlockOfTheLastBlockMakesItDrawableAgain()
	{
		var rnd = new Randomizer(0, 2, false);
		int[] drawn = Draw(rnd, 3);
		// getLastBlock returns the number drawn most recently.
		Assert.Equal(drawn[2], rnd.randomRule.getLastBlock());

		// Removing the last block frees its number, so one number is left, the second draw becomes
		// the last block and the next draw returns the freed number.
		rnd.randomRule.removeBlock(rnd.randomRule.getLastBlock());
		Assert.Equal(1, rnd.randomRule.getNumbersLeft());
		Assert.Equal(drawn[1], rnd.randomRule.getLastBlock());
		Assert.Equal(drawn[2], rnd.getRandom(false));
	}

	[Fact]
	public void GridRepFindsCellsAndTheirNeighboursInsideTheGrid()
	{
		var grid = new GridRep { elements = new MultiDimensionalGameObjectArray[3] };
		for (int i = 0; i < 3; i++)
			grid.elements[i] = new MultiDimensionalGameObjectArray
			{
				elements = Enumerable.Range(0, 4).Select(j => new GameObject("cell_" + i + "_" + j)).ToArray()
			};
		Host.Frame();

		// grid[2][1] is row 2, column 1, and an object outside the grid gives null.
		Assert.Equal(new GridPoint(2, 1), grid.getPositionOfDirectChild(grid[2][1]));
		Assert.Null(grid.getPositionOfDirectChild(new GameObject("outside")));
		Assert.NotEqual(new GridPoint(1, 2), new GridPoint(2, 1));

		List<GridPoint> Neighbours(int x, int y) => grid.getNeighbors(new GridPoint(x, y)).ToList();
		// An inner cell has four neighbours. Corner (0, 0) and the last-row, last-column cell (2,
		// 3) have two each, with no diagonals and nothing outside the grid.
		Assert.Equal(4, Neighbours(1, 1).Count);
		Assert.Contains(new GridPoint(0, 1), Neighbours(1, 1));
		Assert.Equal(new[] { new GridPoint(1, 0), new GridPoint(0, 1) }.OrderBy(p => p.x), Neighbours(0, 0).OrderBy(p => p.x));
		Assert.Equal(new[] { new GridPoint(1, 3), new GridPoint(2, 2) }.OrderBy(p => p.x), Neighbours(2, 3).OrderBy(p => p.x));
	}

	[Fact]
	public void ObjectSequenceShowsOnlyItsCurrentChild()
	{
		var go = new GameObject("sequence");
		// Children and the start index are set while the object is inactive. After it is activated
		// and one frame runs, only child 1 shows.
		go.SetActive(false);
		var children = Enumerable.Range(0, 3).Select(i => new GameObject("state" + i)).ToArray();
		foreach (var c in children) c.transform.parent = go.transform;
		var seq = go.AddComponent<ObjectSequence>();
		seq.children = children;
		seq.CurrentChildIndex = 1;
		go.SetActive(true);
		Host.Frame();
		Assert.Equal(new[] { false, true, false }, children.Select(c => c.activeSelf));

		seq.setCurrentChildIndex(2);
		Host.Frame();
		// CurrentChildIndex is unsigned, hence 2u.
		Assert.Equal(2u, seq.CurrentChildIndex);
		Assert.Same(children[2], seq.CurrentChild);
		Assert.Equal(new[] { false, false, true }, children.Select(c => c.activeSelf));
	}

	[Fact]
	public void LifeHUDHidesAHeartALifeAndNeverGoesBelowZero()
	{
		var hud = new GameObject("hud").AddComponent<LifeHUD>();
		hud.hearts = Enumerable.Range(0, 3).Select(i => new GameObject("heart" + i)).ToArray();
		Host.Frame();
		// decreaseLifes returns the lives left, 2, 1, 0, and a fourth call stays at 0.
		Assert.Equal(new[] { 2, 1, 0, 0 }, Enumerable.Range(0, 4).Select(_ => hud.decreaseLifes()));
		Assert.All(hud.hearts, h => Assert.False(h.activeSelf));
	}

	[Fact]
	public void ParticleSystemCleanerRaisesDoneAfterItsLifeAndGoesAway()
	{
		var go = new GameObject("effect");
		go.SetActive(false);
		var cleaner = go.AddComponent<ParticleSystemCleaner>();
		cleaner.maxLifeTime = 0.5f;
		var done = new List<ParticleSystemEvent>();
		cleaner.ParticleSystemDone += done.Add;
		go.SetActive(true);

		// At 0.4 s, under maxLifeTime 0.5, no event has fired and the object still exists.
		Host.Run(0.4f);
		Assert.Empty(done);
		Assert.True(go != null);

		// At 0.6 s in total the event has fired once, carrying the cleaner, and Unity's == shows
		// the object destroyed.
		Host.Run(0.2f);
		Assert.Equal(new ParticleSystemEvent[] { cleaner }, done);
		Assert.True(go == null);
	}

	[Fact]
	public void MouseEventSystemRaisesDownUpAndClickOnlyForAReleaseOverIt()
	{
		var go = new GameObject("button");
		go.AddComponent<BoxCollider2D>();
		var events = new List<(GameObject, MouseEventType)>();
		go.AddComponent<MouseEventSystem>().MouseEvent += (target, type) => events.Add((target, type));

		void Mouse(float x, bool down) { Host.SetMouse(new Vector3(x, 0, 0), down); Host.Frame(); }
		Mouse(0, true);
		Mouse(0, false);
		// A press and release at the same point give DOWN, UP and CLICK, in that order.
		Assert.Equal(new[] { (go, MouseEventType.DOWN), (go, MouseEventType.UP), (go, MouseEventType.CLICK) }, events);

		events.Clear();
		Mouse(0, true);
		// The release at x 5 falls outside the collider at the origin, so UP is raised but CLICK
		// is not.
		Mouse(5, false);
		Assert.Equal(new[] { MouseEventType.DOWN, MouseEventType.UP }, events.Select(e => e.Item2));
	}
}
