/*
 * Plays ChickenMath, where chickens on the ground carry two-digit numbers and the right one equals
 * the first number minus the second. Number joins two digit sequences, so indexes 4 and 7 give 47.
 * Asking lists the grounded chickens whose number does or doesn't match that result. Answer clicks
 * a chicken twice and checks that the first click opens its bubble.
 */
using System.Linq;
using System.Text.RegularExpressions;
using EduUtils.Visual;
using Xunit;

public class ChickenMathTests
{
    static ChickenMath Game() => Session.Find("ChickenMath").GetComponent<ChickenMath>();
    static int Number(ObjectSequence[] digits) => (int)(digits[0].CurrentChildIndex * 10 + digits[1].CurrentChildIndex);
    static int Result(ChickenMath g) => Number(g.firstNumbers) - Number(g.secondNumbers);
    /// <summary>
    /// A chicken counts as waiting while it is active and below y 0. One lifted above 0 has been
    /// answered.
    /// </summary>
    static bool OnGround(ChickenMath g, int i) => g.chickens[i].activeSelf && g.chickens[i].transform.position.y < 0;
    static int[] Asking(ChickenMath g, bool right) =>
        Enumerable.Range(0, 5).Where(i => OnGround(g, i) && (Number(g.chickenNumbers[i].elements) == Result(g)) == right).ToArray();

    static void Answer(Session s, int chicken)
    {
        s.Exec("click chicken" + (chicken + 1));
        Assert.NotNull(Session.Find($"chicken{chicken + 1}/bubble"));
        s.Exec("click chicken" + (chicken + 1));
    }

    [Theory]
    [InlineData(1)]
    [InlineData(5)]
    public void TwoRoundsOfRightChickensEndGood(int seed)
    {
        var output = Play.Scene("ChickenMath", seed, s =>
        {
            for (int answer = 1; answer <= 8; answer++)
            {
                // The first three answers are made with three chickens active and the other five
                // with all five.
                Assert.Equal(answer <= 3 ? 3 : 5, Enumerable.Range(0, 5).Count(i => Game().chickens[i].activeSelf));
                int right = Asking(Game(), true).Single();
                Answer(s, right);
                s.Wait(3);
                // Every right chicken rises above y 0, except the third, which is checked only
                // through the END FIRST ROUND line.
                Assert.True(Game().chickens[right].transform.position.y > 0 || answer == 3);
            }
        });
        Assert.DoesNotContain("BAD CLICK", output);
        Assert.Contains("END FIRST ROUND", output);
        Assert.Contains("GAME OVER 1", output);
    }

    [Fact]
    public void WrongChickensAndTheClockCostLivesUntilTheGameEndsBad()
    {
        var output = Play.Scene("ChickenMath", 2, s =>
        {
            // Every chicken with a wrong number is answered, and together with the clock this
            // gives the two BAD CLICK lines the run expects.
            foreach (int wrong in Asking(Game(), false)) Answer(s, wrong);
            Assert.NotNull(Session.Find("heart1"));
            // The 10 s wait lets the clock take the last life, so heart1 is gone afterwards.
            s.Wait(10);
            Assert.Null(Session.Find("heart1"));
        });
        Assert.Equal(2, Regex.Matches(output, "BAD CLICK").Count);
        Assert.Contains("GAME OVER 0", output);
    }
}
