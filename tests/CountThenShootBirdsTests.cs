/*
 * Plays CountThenShootBirds. The question is a two-digit number minus one digit, and four
 * two-digit answers are offered. Digit reads a named sequence's current index, so tens 5, ones 2
 * and a second digit 7 give Result 45. The winning run clicks the one matching answer for each of
 * three birds. The losing run clicks every wrong answer.
 */
using System.Linq;
using System.Text.RegularExpressions;
using EduUtils.Visual;
using Xunit;

public class CountThenShootBirdsTests
{
    static int Digit(string name) => (int)Session.Find(name).GetComponent<ObjectSequence>().CurrentChildIndex;
    static int Result() => Digit("first_tens") * 10 + Digit("first_ones") - Digit("question/second");
    static int Answer(int i) => Digit($"answer{i}/tens") * 10 + Digit($"answer{i}/ones");

    [Theory]
    [InlineData(1)]
    [InlineData(7)]
    public void ShootingEveryBirdEndsGood(int seed)
    {
        var output = Play.Scene("CountThenShootBirds", seed, s =>
        {
            for (int bird = 1; bird <= 3; bird++)
            {
                Assert.Equal("minus", Session.Find("sign").GetComponent<ObjectSequence>().CurrentChild.name);
                // Single fails the run if none or more than one of the four answers equals the
                // result.
                s.Exec("click answer" + Enumerable.Range(1, 4).Single(i => Answer(i) == Result()));
                s.Wait(4);
                // Each right answer removes one of the three birds.
                Assert.Equal(3 - bird, Enumerable.Range(1, 3).Count(b => Session.Find("bird" + b) != null));
            }
        });
        Assert.DoesNotContain("BAD CLICK", output);
        Assert.Contains("ALL BIRDS GONE, END GAME GOOD", output);
        Assert.Contains("GAME OVER 1", output);
    }

    [Fact]
    public void EveryWrongResultCostsALifeAndTheLastEndsBad()
    {
        var output = Play.Scene("CountThenShootBirds", 3, s =>
        {
            // The wrong answers are worked out once before any click, and each gives one BAD CLICK
            // line, three in all.
            foreach (int i in Enumerable.Range(1, 4).Where(i => Answer(i) != Result()))
            {
                s.Exec("click answer" + i);
                s.Exec("click answer" + i);
            }
            Assert.Null(Session.Find("heart1"));
            // The loss takes the last heart and leaves bird1 in place.
            Assert.NotNull(Session.Find("bird1"));
        });
        Assert.Equal(3, Regex.Matches(output, "BAD CLICK").Count);
        Assert.Contains("END GAME BAD", output);
        Assert.Contains("GAME OVER 0", output);
    }
}
