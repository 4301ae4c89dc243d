/*
 * Plays the SmashLetters scene by pressing when a letter sliding under the cat matches the up
 * letter. Under finds that letter by its x position, and Up reads the letter being asked for. The
 * tests cover five good presses, the wrap-around of the up letter's index, and three bad presses
 * that end the game.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using EduUtils.Visual;
using UnityEngine;
using Xunit;

public class SmashLettersTests
{
    static SmashLetters Game => Object.FindObjectsOfType<SmashLetters>()[0];

    // the letter under the cat: the last one to reach its wall (x = 0)
    static string Under() => Object.FindObjectsOfType<ObjectSequence>()
        .Where(q => q.name == "letter(Clone)" && q.transform.position.x < 0.6f)
        .OrderByDescending(q => q.transform.position.x).FirstOrDefault()?.CurrentChild.name;

    static string Up() => Game.upLetterSequence.CurrentChild.name;

    [Fact]
    public void PressingWhenTheMissingLetterIsUnderTheCatFillsItFiveTimes()
    {
        var output = Play.Scene("SmashLetters", 1, s =>
        {
            // At most 600 iterations; stops once asked reaches toAsk.
            for (int i = 0; i < 600 && Game.asked < Game.toAsk; i++)
            {
                // Presses only when clicks are accepted and the letters match, then waits 2 s;
                // otherwise it checks again after 0.25 s.
                if (Game.canClick && Under() == Up()) { s.Exec("press"); s.Wait(2); }
                else s.Wait(0.25f);
            }
            s.Wait(1);
        });
        Assert.Equal(5, Regex.Matches(output, "GOOD CLICK").Count);
        Assert.DoesNotContain("BAD CLICK", output);
        Assert.Contains("GAME OVER 1", output);
        Assert.NotNull(Session.Find("lives/heart1"));
        // The up letter must end within 1e-4 of (0, 2, 0).
        Assert.True(Vector3.Distance(new Vector3(0, 2, 0), Session.Find("upLetter").position) < 1e-4f);
    }

    [Fact]
    public void TheUpLetterKeepsToTheMissingLettersAsItWrapsAround()
    {
        Play.Scene("SmashLetters", 1, s =>
        {
            var seen = new List<uint>();
            // Samples the up letter's index every 0.5 s for 200 simulated seconds.
            for (int i = 0; i < 400; i++) { seen.Add(Game.upLetterSequence.CurrentChildIndex); s.Wait(0.5f); }
            // At least one drop between neighbouring samples shows that the index wrapped around.
            Assert.Contains(seen.Zip(seen.Skip(1)), p => p.Second < p.First);
            // Each sampled index is 2 mod 3, as in 2, 5, 8.
            Assert.All(seen, k => Assert.Equal(2u, k % 3));
        });
    }

    [Fact]
    public void PressingOnAnotherLetterCostsALife()
    {
        var output = Play.Scene("SmashLetters", 2, s =>
        {
            s.Exec("press 8 4.5");
            for (int i = 0; i < 3; i++)
            {
                // Each press is made while the letter under the cat differs from the up letter, so
                // each one is a bad click.
                Assert.NotEqual(Up(), Under());
                s.Exec("press 0 0");
                s.Wait(1.6f);
            }
        });
        Assert.Equal(3, Regex.Matches(output, "BAD CLICK").Count);
        Assert.Contains("GAME OVER 0", output);
        Assert.Null(Session.Find("lives/heart1"));
        Assert.Equal("hitbad", Game.catAnimator.state);
    }
}
