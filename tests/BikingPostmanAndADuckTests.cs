/*
 * Drives the BikingPostmanAndADuck scene through Play.Scene, which takes a seed and a callback
 * that issues clicks and waits, then checks the printed output. Asked reads which sign the current
 * sentence wants. The winning run clicks that sign five times. The losing run clicks every other
 * sign.
 */
using System.Linq;
using EduUtils.Visual;
using UnityEngine;
using Xunit;

public class BikingPostmanAndADuckTests
{
    // the sign that the shown sentence asks for: its sequence shows state 0, the question
    static string Asked()
    {
        var game = Session.Find("game").GetComponent<BikingPostmanAndADuck>();
        var sign = game.sentence.CurrentChild.GetComponentsInChildren<ObjectSequence>().Single(q => q.CurrentChildIndex == 0);
        // Sign objects are named with a "sign_" prefix, and the click command takes the name
        // without it, so "sign_stop" gives "stop".
        return sign.name.Substring("sign_".Length);
    }

    [Fact]
    public void FiveRightSignsLetThePostmanRideOffAndEndTheGameGood()
    {
        string output = Play.Scene("BikingPostmanAndADuck", 1, s =>
        {
            for (int i = 0; i < 5; i++)
            {
                s.Exec("click " + Asked());
                Assert.NotNull(Session.Find("duck"));
                // Asked reads the scene again on the next pass, so each click gets 3.3 s before
                // the following round is read.
                s.Wait(3.3f);
            }
            s.Wait(1.1f);
            // After the fifth right sign the postman rides off to x 12, compared to two decimals.
            Assert.Equal(12, Session.Find("postman").position.x, 2);
        });
        Assert.Equal(5, output.Split('\n').Count(l => l == "GOOD CLICK"));
        Assert.Contains("GAME OVER 1", output);
    }

    [Fact]
    public void ThreeWrongSignsEndTheGameBad()
    {
        string output = Play.Scene("BikingPostmanAndADuck", 2, s =>
        {
            string asked = Asked();
            // Dropping the asked sign from the four names leaves three wrong clicks, which matches
            // the three BAD CLICK lines the run expects.
            foreach (var sign in new[] { "stop", "school", "bridge", "crossing" }.Where(n => n != asked))
                s.Exec("click " + sign);
            Assert.Null(Session.Find("heart1"));
            Assert.Null(Session.Find("duck"));
        });
        Assert.Equal(3, output.Split('\n').Count(l => l == "BAD CLICK"));
        Assert.Contains("GAME OVER 0", output);
    }
}
