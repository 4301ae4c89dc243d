/*
 * Plays the WaterTheFlowers scene by reading the digits of the thirsty flower's sum. Missing works
 * out the blank operand from those digits. Cans splits the three cans into those showing that
 * value and the rest. One test runs five right choices for two seeds. The other clicks only wrong
 * cans and then lets the flower die.
 */
using System.Linq;
using System.Text.RegularExpressions;
using EduUtils.Visual;
using Xunit;

public class WaterTheFlowersTests
{
    static WaterTheFlowers Game() => Session.Find("WaterTheFlowers").GetComponent<WaterTheFlowers>();
    /// <summary>
    /// Digits are read left to right and an inactive one counts as 0; active 4 and 2 give 42, and
    /// an inactive tens with 7 gives 7.
    /// </summary>
    static int Shown(params ObjectSequence[] digits) =>
        digits.Aggregate(0, (n, d) => n * 10 + (d.gameObject.activeSelf ? (int)d.CurrentChildIndex : 0));
    /// <summary>
    /// Single requires exactly one of the three plus signs to be active.
    /// </summary>
    static int Thirsty(WaterTheFlowers g) => Enumerable.Range(0, 3).Single(i => g.plusSigns[i].activeSelf);

    static int Missing(WaterTheFlowers g)
    {
        var e = g.flowerNumbers[Thirsty(g)].elements;
        int first = Shown(e[0], e[1]), second = Shown(e[2], e[3]), sum = Shown(e[4], e[5]);
        // A first operand reading 0 is taken as the blank one; for 0 + 5 = 12 the missing value is
        // 12 − 5 = 7.
        return first == 0 ? sum - second : sum - first;
    }

    static int[] Cans(WaterTheFlowers g, bool right) =>
        Enumerable.Range(0, 3).Where(i => (Shown(g.canNumbers[i].elements) == Missing(g)) == right).ToArray();

    [Theory]
    [InlineData(1)]
    [InlineData(4)]
    public void FiveWateredFlowersEndGood(int seed)
    {
        var output = Play.Scene("WaterTheFlowers", seed, s =>
        {
            for (int flower = 1; flower <= 5; flower++)
            {
                int thirsty = Thirsty(Game());
                // Can names are numbered from 1 while the indexes start at 0.
                s.Exec("click can" + (Cans(Game(), true).Single() + 1));
                s.Wait(5);
                Assert.Equal("alive", Game().flowerAnimators[thirsty].state);
            }
        });
        Assert.DoesNotContain("BAD CLICK", output);
        Assert.Equal(5, Regex.Matches(output, "GOOD CLICK").Count);
        Assert.Contains("GAME OVER 1", output);
    }

    [Fact]
    public void WrongCansAndADyingFlowerEndBad()
    {
        var output = Play.Scene("WaterTheFlowers", 2, s =>
        {
            // Clicks every wrong can; two BAD CLICK lines are expected and heart1 must survive
            // them, then be gone 10.1 s later after the flower dies.
            foreach (int wrong in Cans(Game(), false)) s.Exec("click can" + (wrong + 1));
            Assert.NotNull(Session.Find("heart1"));
            s.Wait(10.1f);
            Assert.Null(Session.Find("heart1"));
        });
        Assert.Equal(2, Regex.Matches(output, "BAD CLICK").Count);
        Assert.Contains("FLOWER DIED", output);
        Assert.Contains("GAME OVER 0", output);
    }
}
