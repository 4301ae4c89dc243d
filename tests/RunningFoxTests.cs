/*
 * Plays the RunningFox scene by clicking the picture whose word uses the letters scrambled on the
 * board. Good reads those letters from the board and matches them to the pictures. Five good
 * clicks must cage the fox. With seed 2, clicking every other picture must end the game badly.
 */
using System.Linq;
using EduUtils.Visual;
using UnityEngine;
using Xunit;

public class RunningFoxTests
{
    static RunningFox Game() => Session.Find("game").GetComponent<RunningFox>();
    /// <summary>
    /// Sorting the characters makes anagrams equal; "tca" and "cat" both become "act".
    /// </summary>
    static string Sorted(string s) => string.Concat(s.OrderBy(c => c));

    // the picture whose word has the scrambled letters shown on the board
    static ObjectSequence Good()
    {
        // The letters are the current child names of the ObjectSequences under the board word's
        // current child.
        var letters = Game().word.CurrentChild.GetComponentsInChildren<ObjectSequence>().Select(q => q.CurrentChild.name);
        // Single fails unless exactly one picture matches the letters.
        return Game().pictures.Single(p => Sorted(p.CurrentChild.name) == Sorted(string.Concat(letters)));
    }

    [Fact]
    public void FivePicturesCageTheFoxAndEndTheGameGood()
    {
        string output = Play.Scene("RunningFox", 1, s =>
        {
            for (int i = 0; i < 5; i++)
            {
                s.Exec("click " + Good().name);
                s.Wait(2.1f);
            }
            // The fox must stand at the cage's height to 2 decimal places.
            Assert.Equal(Session.Find("fox").position.y, Session.Find("cage").position.y, 2);
            Assert.NotNull(Session.Find("cage/last"));
        });
        Assert.Equal(5, output.Split('\n').Count(l => l == "GOOD CLICK"));
        Assert.Contains("GAME OVER 1", output);
    }

    [Fact]
    public void ThreeWrongPicturesLetTheChickensFightAndEndTheGameBad()
    {
        string output = Play.Scene("RunningFox", 2, s =>
        {
            var good = Good();
            // ToList fixes the set of wrong pictures before any click changes the board; three BAD
            // CLICK lines are expected.
            foreach (var p in Game().pictures.Where(p => p != good).ToList())
                s.Exec("click " + p.name);
            s.Wait(3);
            Assert.Null(Session.Find("board"));
            Assert.Null(Session.Find("fox"));
            Assert.NotNull(Session.Find("fighting"));
        });
        Assert.Equal(3, output.Split('\n').Count(l => l == "BAD CLICK"));
        Assert.Contains("GAME OVER 0", output);
    }
}
