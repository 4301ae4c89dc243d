/*
 * Plays the Phage scene by dragging from one shroom to another. Owner and Bugs read only what is
 * drawn: the name of the sprite child and the shown digits. The first test keeps attacking from
 * the strongest own shroom and records each level it sees. The second leaves the player idle until
 * the AI wins. It then checks that Level1 is replayed and that the restart button builds it again.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class PhageTests
{
    static PhageShroom[] Shrooms() => Object.FindObjectsOfType<PhageShroom>();

    static PhageShroom Shroom(string name) => Shrooms().Single(s => s.name == name);

    static PhageShroomGame Level() => Object.FindObjectsOfType<PhageShroomGame>().Single();

    // what a player sees: the shroom's colour and its digits
    static string Owner(PhageShroom s) => s.shroomSprite.CurrentChild.name;

    /// <summary>
    /// The tens digit counts only while it is active; tens index 1 active with units 2 gives 12,
    /// and an inactive tens with units 2 gives 2.
    /// </summary>
    static int Bugs(PhageShroom s) => (s.firstDigit.gameObject.activeSelf ? 10 * (int)s.firstDigit.CurrentChildIndex : 0) + (int)s.lastDigit.CurrentChildIndex;

    static void Drag(Session s, PhageShroom from, PhageShroom to)
    {
        // A drag is a pointer down on the source's MouseTarget followed by a pointer up on the
        // target's.
        s.Exec("down " + from.name + "/MouseTarget");
        s.Exec("up " + to.name + "/MouseTarget");
    }

    [Fact]
    public void AttackingTheWeakestNeighbourTakesBothLevels()
    {
        var levels = new List<string>();
        var output = Play.Scene("Phage", 1, s =>
        {
            // 80 rounds of 0.5 s, about 40 simulated seconds.
            for (int i = 0; i < 80; i++)
            {
                if (!levels.Contains(Level().name)) levels.Add(Level().name);
                // Of the own shrooms that border a shroom not owned by the player, the one with
                // the most bugs attacks, and only when it holds at least 2.
                var from = Shrooms().Where(f => Owner(f) == "mine" && f.connectedShrooms.Any(t => Owner(t) != "mine"))
                    .OrderByDescending(Bugs).FirstOrDefault();
                if (from != null && Bugs(from) >= 2)
                    Drag(s, from, from.connectedShrooms.Where(t => Owner(t) != "mine").OrderBy(Bugs).First());
                s.Wait(0.5f);
            }
        });
        Assert.Equal(new[] { "Level1(Clone)", "Level2(Clone)" }, levels);
        Assert.Contains("Player won!", output);
        Assert.DoesNotContain("AI won!", output);
        Assert.Contains("GAME OVER 1", output);
    }

    [Fact]
    public void LosingAllYourShroomsReplaysTheLevelAndTheButtonRestartsIt()
    {
        var output = Play.Scene("Phage", 1, s =>
        {
            var first = Level();
            s.Wait(1);
            Assert.Equal(new[] { "ai", "mine", "free" }, new[] { "s1", "s2", "s3" }.Select(n => Owner(Shroom(n))));
            // With no input, waits up to 120 s for the level object to be replaced after the AI
            // wins.
            for (int i = 0; i < 120 && Level() == first; i++) s.Wait(1);
            Assert.NotEqual(first, Level());
            Assert.Equal("Level1(Clone)", Level().name);
            s.Wait(1);
            Assert.Equal("mine", Owner(Shroom("s2")));
            // The replayed Level1 gives s2 back its starting 10 bugs.
            Assert.Equal(10, Bugs(Shroom("s2")));

            var replay = Level();
            s.Wait(5);
            s.Exec("click restart");
            s.Wait(0.1f);
            // The restart click builds yet another Level1 object in place of the replayed one.
            Assert.NotEqual(replay, Level());
            Assert.Equal("Level1(Clone)", Level().name);
            Assert.Equal(10, Bugs(Shroom("s2")));
        });
        Assert.Contains("AI won!", output);
        Assert.DoesNotContain("Player won!", output);
        // No GAME OVER line is expected, because losing replays the level.
        Assert.DoesNotContain("GAME OVER", output);
    }
}
