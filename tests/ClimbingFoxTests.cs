/*
 * Plays ClimbingFox, where bricks carry two-digit numbers and a sign shows the sum of two
 * two-digit numbers. Bricks lists the bricks not yet clicked, those whose sprite alpha is still 1,
 * whose number is or isn't greater than that sum. The winning run clicks six greater bricks. The
 * losing run clicks two others and checks that the fox climbed.
 */
using System.Linq;
using EduUtils.Visual;
using UnityEngine;
using Xunit;

public class ClimbingFoxTests
{
    static ClimbingFox Game() => Session.Find("game").GetComponent<ClimbingFox>();
    /// <summary>
    /// Digit indexes 3 and 5 give 35.
    /// </summary>
    static int Number(ObjectSequence[] digits) => (int)digits[0].CurrentChildIndex * 10 + (int)digits[1].CurrentChildIndex;
    static int Sum() => Number(Game().firstNumbers) + Number(Game().secondNumbers);

    // the bricks still to click whose numbers are greater (or not) than the sum on the sign
    static string[] Bricks(bool greater) => Enumerable.Range(0, 6)
        .Where(i => Game().brickToClickRenderers[i].CurrentChild.GetComponent<SpriteRenderer>().color.a == 1)
        .Where(i => Number(Game().brickNumbers[i].elements) > Sum() == greater)
        .Select(i => Game().bricksToClick[i].name).ToArray();

    [Fact]
    public void SixGreaterBricksFillTheWallAndEndTheGameGood()
    {
        string output = Play.Scene("ClimbingFox", 1, s =>
        {
            for (int i = 0; i < 6; i++)
            {
                // Bricks is recomputed before every click, so its first entry is always a brick
                // that can still be clicked.
                s.Exec("click " + Bricks(true)[0]);
                s.Wait(2.5f);
            }
            // Each right brick adds one wallBrick(Clone) to the wall, six in all.
            Assert.Equal(6, Object.FindObjectsOfType<Transform>().Count(t => t.name == "wallBrick(Clone)"));
        });
        Assert.Equal(6, output.Split('\n').Count(l => l == "GOOD CLICK"));
        Assert.Contains("GAME OVER 1", output);
    }

    [Fact]
    public void TwoSmallerBricksLetTheFoxClimbAndEndTheGameBad()
    {
        string output = Play.Scene("ClimbingFox", 2, s =>
        {
            float y = Session.Find("fox").position.y;
            // Take(2) stops after two wrong bricks, the two BAD CLICK lines that end the game.
            foreach (var brick in Bricks(false).Take(2))
                s.Exec("click " + brick);
            s.Wait(1.5f);
            Assert.True(Session.Find("fox").position.y > y);
        });
        Assert.Equal(2, output.Split('\n').Count(l => l == "BAD CLICK"));
        Assert.Contains("GAME OVER 0", output);
    }
}
