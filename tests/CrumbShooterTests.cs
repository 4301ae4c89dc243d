/*
 * Plays CrumbShooter, where crumbs are Rigidbody2D objects shot by a click, an aim and a press.
 * Shoot clicks a crumb, waits aim seconds while the arrow sweeps and checks that its head moved.
 * It then presses to hold the aim, checks the head stays put for 2 s and presses again to shoot.
 * One run shoots a crumb straight up and then every resting crumb. The other lets the clock run
 * out.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CrumbShooterTests
{
    static CrumbLevelManager Game => Object.FindObjectsOfType<CrumbLevelManager>()[0];
    static int Hearts => Game.lifeHud.hearts.Count(h => h.activeSelf);

    // clicks the crumb, aims by waiting for the arrow's sweep, holds the aim with a press, shoots at full power
    static void Shoot(Session s, Rigidbody2D crumb, float aim)
    {
        s.Exec("click " + crumb.name);
        // The arrow's first child is used as its head, whose position shows the sweep.
        var head = Object.FindObjectsOfType<ArrowAndBar>()[0].arrow.GetChild(0);
        var start = head.position;
        s.Wait(aim);
        Assert.True(Vector3.Distance(start, head.position) > 0.1f);
        s.Exec("press");
        var held = head.position;
        s.Wait(2);
        Assert.True(Vector3.Distance(held, head.position) < 0.001f);
        s.Exec("press");
    }

    [Fact]
    public void ShootingEveryCrumbIntoTheBottomEndsBothLevels()
    {
        var output = Play.Scene("CrumbShooter", 1, s =>
        {
            s.Wait(1);
            // straight up: the crumb falls back onto the table
            var first = Game.currentLevel.crumbs[1];
            Shoot(s, first, 1);
            s.Wait(3);
            Assert.True(first.gameObject.activeSelf);
            // The crumb lands back on the table within 0.5 of x -3.5.
            Assert.True(System.Math.Abs(first.transform.position.x + 3.5f) < 0.5f);
            for (int i = 0; i < 60 && Game.currentLevelIndex < Game.levels.Length; i++)
            {
                var level = Game.currentLevel;
                // Only the last active crumb that Rigidbody2D reports as sleeping is shot, so a
                // crumb still moving is never picked.
                var crumb = level.crumbs.LastOrDefault(c => c.gameObject.activeSelf && c.IsSleeping());
                if (level.canClick && crumb != null) Shoot(s, crumb, 0.2f);
                s.Wait(0.5f);
            }
            s.Wait(1.5f);
            // Winning both levels keeps all three hearts.
            Assert.Equal(3, Hearts);
        });
        Assert.DoesNotContain("OUT OF TIME", output);
        Assert.EndsWith("GAME OVER 1", output.Trim());
    }

    [Fact]
    public void TheClockRunningOutCostsALifeAndReplaysTheLevel()
    {
        var output = Play.Scene("CrumbShooter", 1, s =>
        {
            s.Wait(1);
            var first = Game.currentLevel;
            s.Wait(20);
            Assert.Equal(2, Hearts);
            // When time runs out a new level object replaces the old one, the index stays 0 and
            // every crumb is active again.
            Assert.NotEqual(first, Game.currentLevel);
            Assert.Equal(0, Game.currentLevelIndex);
            Assert.All(Game.currentLevel.crumbs, c => Assert.True(c.gameObject.activeSelf));
            // Forty more seconds cover two more timeouts, three OUT OF TIME lines in all, and they
            // take the last hearts.
            s.Wait(40);
            Assert.Equal(0, Hearts);
        });
        Assert.Equal(3, output.Split('\n').Count(l => l == "OUT OF TIME"));
        Assert.EndsWith("GAME OVER 0", output.Trim());
    }
}
