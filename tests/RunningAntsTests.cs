/*
 * Plays the RunningAnts scene by clicking the form that matches the hole currently asking for one.
 * The first test fills every asked hole and expects all ants to reach the end. The second first
 * makes a wrong click and leaves the next hole open. It then checks where the ants, the ghosts and
 * the background stand after the fall.
 */
using System.Linq;
using EduUtils.Visual;
using UnityEngine;
using Xunit;

public class RunningAntsTests
{
    static RunningAnts Game() => Object.FindObjectsOfType<RunningAnts>()[0];

    // the hole the ants run to next: the one that asks for its form
    static ObjectSequence Ask() => Game().bgForms.FirstOrDefault(h => h.CurrentChild.name == "ask");

    /// <summary>
    /// Uses the part of the hole's name after the first underscore; a hole named x_2 leads to
    /// "click form_2".
    /// </summary>
    static void FillAsked(Session s) => s.Exec("click form_" + Ask().name.Split('_')[1]);

    [Fact]
    public void FillingEveryHoleRunsTheAntsToTheEnd()
    {
        var output = Play.Scene("RunningAnts", 1, s =>
        {
            for (int i = 0; i < 60; i++)
            {
                if (Ask() != null) FillAsked(s);
                s.Wait(1);
            }
            Assert.All(Game().bgForms, h => Assert.Equal("filled", h.CurrentChild.name));
            Assert.All(Game().ants, a => Assert.True(a.gameObject.activeSelf));
        });
        // Lines are trimmed before they are compared, so surrounding whitespace does not matter.
        Assert.Equal(3, output.Split('\n').Count(l => l.Trim() == "GOOD CLICK"));
        Assert.DoesNotContain("BAD CLICK", output);
        Assert.Contains("GAME OVER 1", output);
    }

    [Fact]
    public void AntsFallIntoAnOpenHoleAndRestartFromTheLastCheckpoint()
    {
        var output = Play.Scene("RunningAnts", 1, s =>
        {
            // Picks the first upper form whose suffix differs from the asked hole's, which makes a
            // bad click.
            var wrong = Game().upperForms.First(f => f.name.Split('_')[1] != Ask().name.Split('_')[1]);
            s.Exec("click " + wrong.name);
            FillAsked(s);
            // The hole asking after the first one is filled is left open for the ants to fall
            // into.
            var open = Ask();
            // Waits up to 400 × 0.1 s = 40 s for every ant to become inactive.
            for (int i = 0; i < 400 && Game().ants.Any(a => a.gameObject.activeSelf); i++) s.Wait(0.1f);
            Assert.Equal(0, Game().checkPointIndex);
            Assert.All(Game().ghosts, g => Assert.True(g.gameObject.activeSelf));
            s.Wait(1.2f);
            // After the fall the background is expected to sit back near x −10.1 and the ants near
            // y −1.7.
            Assert.InRange(Game().background.position.x, -10.6f, -9.6f);
            Assert.All(Game().ants, a => Assert.True(a.gameObject.activeSelf));
            Assert.All(Game().ants, a => Assert.InRange(a.position.y, -1.8f, -1.6f));
            // The same hole is still asking after the restart.
            Assert.Equal(open, Ask());
        });
        Assert.Contains("BAD CLICK", output);
        Assert.DoesNotContain("GAME OVER", output);
    }
}
