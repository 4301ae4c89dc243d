/*
 * Drives the FlyingMouse scene with seed 1 through press commands and timed waits, then checks the
 * lift arrows, the hearts and the lines the game printed. Game, Lifts and Hearts look up the live
 * FlyingMouseGame again on every read, so each value reflects the scene as it stands after the
 * latest wait.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class FlyingMouseTests
{
    static FlyingMouseGame Game => Object.FindObjectsOfType<FlyingMouseGame>()[0];
    static int Lifts => Game.liftArrows.Count(a => a.activeSelf);
    static int Hearts => Game.lifeHUD.hearts.Count(h => h.activeSelf);
    /// <summary>
    /// Counts only lines exactly equal to line, so a line with trailing spaces or a carriage return
    /// does not match.
    /// </summary>
    static int Count(string output, string line) => output.Split('\n').Count(l => l == line);

    [Fact]
    public void ClimbingWithTheLiftArrowsReachesTheCorn()
    {
        var output = Play.Scene("FlyingMouse", 1, s =>
        {
            s.Exec("press");
            var mouse = Session.Find("mouse");
            // At most 200 steps of 0.05 s (10 simulated seconds); the loop also stops once the
            // game is done or the mouse has lost its Rigidbody2D.
            for (int i = 0; i < 200 && !Game.done && mouse.GetComponent<Rigidbody2D>() != null; i++)
            {
                var body = mouse.GetComponent<Rigidbody2D>();
                // Presses only while the mouse is falling below y 0.5 and an active lift arrow is
                // left to use.
                if (body.velocity.y < 0 && mouse.position.y < 0.5f && Lifts > 0) s.Exec("press");
                s.Wait(0.05f);
            }
            Assert.Equal(3, Hearts);
            s.Wait(1.5f);
        });
        Assert.Equal(5, Count(output, "Collect lift arrow"));
        Assert.DoesNotContain("plane fallen, take lifes here!", output);
        Assert.EndsWith("GAME OVER 1", output.Trim());
    }

    [Fact]
    public void FallingTooLowCostsLivesThenReloadsTheScene()
    {
        var output = Play.Scene("FlyingMouse", 1, s =>
        {
            s.Exec("press");
            s.Wait(3);
            Assert.True(Hearts < 3);
            // Waits up to 100 × 0.05 s = 5 s for the mouse object to disappear.
            for (int i = 0; i < 100 && Session.Find("mouse") != null; i++) s.Wait(0.05f);
            Assert.Equal(0, Hearts);
            s.Wait(1.5f);
            // Three hearts again and the mouse back under the launcher show that the scene was
            // reloaded.
            Assert.Equal(3, Hearts);
            Assert.Equal("launcher", Session.Find("mouse").parent.name);
        });
        Assert.Equal(3, Count(output, "plane fallen, take lifes here!"));
        Assert.Contains("END GAME BAD", output);
        Assert.DoesNotContain("GAME OVER", output);
    }
}
