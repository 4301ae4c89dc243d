/*
 * Plays CatchEggs, where a press turns the pan and the x scale of "bar" tracks the bad eggs
 * caught. The first run presses whenever the pan is in the wrong position until the bar is empty.
 * The second run lets a bad egg land in an upright pan and compares the bar before and after.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CatchEggsTests
{
    static CatchEggs Game => Object.FindObjectsOfType<CatchEggs>()[0];
    static float Bar => Session.Find("bar").localScale.x;
    static int Count(string output, string line) => output.Split('\n').Count(l => l == line);

    [Fact]
    public void TurningThePanAwayFromBadEggsEmptiesTheBar()
    {
        var output = Play.Scene("CatchEggs", 1, s =>
        {
            for (int i = 0; i < 1200 && Bar > 0; i++)
            {
                // rotation.z is a quaternion component, so a value near zero means the hand is
                // close to its upright rotation.
                bool upright = System.Math.Abs(Session.Find("hand").rotation.z) <= 0.1f;
                bool badAbove = Object.FindObjectsOfType<Transform>().Any(t => t.name == "egg_bad(Clone)" && t.position.y > -2.3f);
                // A press comes only when the pan is wrong: upright while a bad egg is still above
                // y -2.3, or turned away when none is.
                if (Game.canClick && upright == badAbove) s.Exec("press");
                s.Wait(0.05f);
            }
            Assert.Equal("omelette_big", Game.fryingPan.CurrentChild.name);
            s.Wait(1.5f);
        });
        Assert.DoesNotContain("BAD EGG CATCHED", output);
        Assert.Equal(10, Count(output, "GOOD EGG CATCHED"));
        Assert.Contains("BAR FILLED, ENDING GAME", output);
        Assert.EndsWith("GAME OVER 1", output.Trim());
    }

    [Fact]
    public void AnUprightPanCatchesABadEggThatGrowsTheBar()
    {
        float before = 0, after = 0;
        var output = Play.Scene("CatchEggs", 1, s =>
        {
            for (int i = 0; i < 600 && Game.dogHead.CurrentChildIndex != 1; i++)
            {
                // before is sampled on every step, so it holds the bar from just before the dog's
                // head switches to state 1.
                before = Bar;
                s.Wait(0.05f);
            }
            after = Bar;
            Assert.NotNull(Session.Find("head_sad"));
        });
        Assert.Contains("BAD EGG CATCHED", output);
        // One caught bad egg adds 0.1 to the bar's scale, checked to three decimals.
        Assert.Equal(before + 0.1f, after, 3);
        Assert.DoesNotContain("GAME OVER", output);
    }
}
