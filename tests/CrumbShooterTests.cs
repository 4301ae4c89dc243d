using System.Linq;
using UnityEngine;
using Xunit;

public class CrumbShooterTests
{
    static CrumbLevelManager Game => Object.FindObjectsOfType<CrumbLevelManager>()[0];
    static int Hearts => Game.lifeHud.hearts.Count(h => h.activeSelf);

    [Fact]
    public void ShootingEveryCrumbIntoTheBottomEndsBothLevels()
    {
        var output = Play.Scene("CrumbShooter", 1, s =>
        {
            for (int i = 0; i < 60 && Game.currentLevelIndex < Game.levels.Length; i++)
            {
                var level = Game.currentLevel;
                var crumb = level.crumbs.LastOrDefault(c => c.gameObject.activeSelf && c.IsSleeping());
                if (level.canClick && crumb != null)
                {
                    s.Exec("click " + crumb.name);
                    s.Exec("press");
                    s.Wait(2);
                    s.Exec("press");
                }
                s.Wait(0.5f);
            }
            s.Wait(1.5f);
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
            Assert.NotEqual(first, Game.currentLevel);
            Assert.Equal(0, Game.currentLevelIndex);
            Assert.All(Game.currentLevel.crumbs, c => Assert.True(c.gameObject.activeSelf));
            s.Wait(40);
            Assert.Equal(0, Hearts);
        });
        Assert.Equal(3, output.Split('\n').Count(l => l == "OUT OF TIME"));
        Assert.EndsWith("GAME OVER 0", output.Trim());
    }
}
