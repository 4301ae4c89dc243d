/*
 * Plays ConnectBugs, where bugs carry words and two presses in turn pair them. Bugs lists the bugs
 * whose collider is still enabled. Word follows three nested ObjectSequences down to a word index.
 * Clear keeps a bug only if no other bug's collider covers its centre, so a press there hits that
 * bug. Pair polls up to 50 times at 0.2 s for a matching or mismatching pair and presses both.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using EduUtils.Visual;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class ConnectBugsTests
{
    static ConnectBugs Game => Object.FindObjectsOfType<ConnectBugs>()[0];

    // the bugs a player can still click
    static GameObject[] Bugs() =>
        Object.FindObjectsOfType<BugController>().Select(b => b.gameObject).Where(b => b.GetComponent<Collider2D>().enabled).ToArray();

    // the index of the word on a bug: its kind's current part (synonyms or antonyms), that part's current word
    static int Word(GameObject bug) =>
        (int)bug.GetComponent<ObjectSequence>().CurrentChild.GetComponent<ObjectSequence>().CurrentChild.GetComponent<ObjectSequence>().CurrentChildIndex;

    // no other bug lies over this one's middle
    static bool Clear(GameObject bug) =>
        Bugs().All(o => o == bug || !o.GetComponent<Collider2D>().bounds.Contains(bug.transform.position));

    static void Hit(Session s, GameObject bug)
    {
        var p = bug.transform.position;
        // Invariant formatting writes a dot as the decimal point in any culture, for example
        // "press 1.5 -2".
        s.Exec(FormattableString.Invariant($"press {p.x} {p.y}"));
    }

    static void Pair(Session s, bool match)
    {
        for (int i = 0; i < 50; i++)
        {
            var bugs = Bugs();
            // Words pair by index XOR 1, so 4 goes with 5 and 7 with 6. A mismatch is any other
            // pair of free bugs.
            var pair = (from a in bugs from b in bugs
                        where a != b && (Word(b) == (Word(a) ^ 1)) == match && Clear(a) && Clear(b) select (a, b)).FirstOrDefault();
            // FirstOrDefault on a tuple gives (null, null) when no pair is found, hence the check
            // on the first bug.
            if (pair.a != null) { Hit(s, pair.a); Hit(s, pair.b); return; }
            s.Wait(0.2f);
        }
    }

    [Fact]
    public void FiveSynonymPairsThenFiveAntonymPairsWin()
    {
        var output = Play.Scene("ConnectBugs", 1, s =>
        {
            // The loop stops once the game no longer takes clicks, after at most 20 pairs.
            for (int i = 0; i < 20 && Game.canClick; i++)
            {
                Pair(s, true);
                s.Wait(2.2f);
            }
        });
        Assert.Equal(10, Regex.Matches(output, "GOOD MATCH").Count);
        Assert.DoesNotContain("BAD MATCH", output);
        Assert.Contains("GAME OVER 1", output);
        // A win leaves no bugs and keeps the first heart.
        Assert.Empty(Object.FindObjectsOfType<BugController>());
        Assert.NotNull(Session.Find("lives/heart1"));
    }

    [Fact]
    public void WrongPairsCostLivesUntilTheGameIsLost()
    {
        var output = Play.Scene("ConnectBugs", 2, s =>
        {
            for (int i = 0; i < 3; i++) Pair(s, false);
            var bug = Bugs()[0].transform;
            var at = bug.position;
            s.Wait(1);
            // After the loss a remaining bug stays still for a second, within 1e-4.
            Assert.True(Vector3.Distance(at, bug.position) < 1e-4f);
        });
        Assert.Equal(3, Regex.Matches(output, "BAD MATCH").Count);
        Assert.Contains("GAME OVER 0", output);
        Assert.Null(Session.Find("lives/heart1"));
    }
}
