/*
 * Plays the ScareAntsWithBombs scene by clicking words whose current child is named as good or
 * not. The tests cover a run of good words that clears the ants, wrong words that use up the
 * lives, and an idle run. The idle run is bounded in real time.
 */
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class ScareAntsWithBombsTests
{
    static ScareAntsWithBombs Game => Object.FindObjectsOfType<ScareAntsWithBombs>()[0];

    /// <summary>
    /// A word counts as good when its current child's name contains "good"; the names of the
    /// matching word objects are returned.
    /// </summary>
    static string[] Words(bool good) =>
        Game.words.Where(w => w.CurrentChild.name.Contains("good") == good).Select(w => w.name).ToArray();

    [Fact]
    public void GoodWordsDropBombsUntilTheAntsAreGone()
    {
        var output = Play.Scene("ScareAntsWithBombs", 1, s =>
        {
            // Stops after 40 clicks or as soon as the game stops accepting clicks; Single requires
            // exactly one good word on screen.
            for (int i = 0; i < 40 && Game.canClick; i++)
            {
                s.Exec("click " + Words(true).Single());
                s.Wait(1);
            }
            s.Wait(3);
        });
        Assert.Contains("GOOD CLICK", output);
        Assert.DoesNotContain("BAD CLICK", output);
        Assert.Contains("END GAME GOOD", output);
        Assert.Contains("GAME OVER 1", output);
        // The bar indicator ends at its minimum x, and heart1 remains because no life was lost.
        Assert.Equal(Game.barIndicatorMin, Session.Find("barIndicator").position.x);
        Assert.NotNull(Session.Find("lives/heart1"));
    }

    [Fact]
    public void EachWrongWordCostsOneLifeAndTheLastLifeEndsTheGame()
    {
        var output = Play.Scene("ScareAntsWithBombs", 2, s =>
        {
            var bad = Words(false);
            // Four bad-word clicks are made but exactly three BAD CLICK lines are expected, so one
            // of the two clicks on bad[0] is expected not to count.
            s.Exec("click " + bad[0]);
            s.Exec("click " + bad[0]);
            s.Exec("click " + bad[1]);
            Assert.NotNull(Session.Find("lives/heart1"));
            s.Exec("click " + Words(true).Single());
            s.Wait(1);
            s.Exec("click " + Words(false)[0]);
        });
        Assert.Equal(3, Regex.Matches(output, "BAD CLICK").Count);
        Assert.Contains("END GAME BAD", output);
        Assert.Contains("GAME OVER 0", output);
        Assert.DoesNotContain("GAME OVER 1", output);
        Assert.Null(Session.Find("lives/heart1"));
    }

    [Fact]
    public async Task AntsLeftAloneCrowdTheFieldAndEndTheGameBad()
    {
        // Runs the scene on a worker thread so that the wait below can time it.
        var game = Task.Run(() => Play.Scene("ScareAntsWithBombs", 1, s => s.Wait(60)));
        // Fails when the 60 simulated seconds take longer than 30 real seconds.
        Assert.True(game == await Task.WhenAny(game, Task.Delay(30000)), "placing an ant never ends");
        string output = await game;
        Assert.Contains("TOO MANY ANTS", output);
        Assert.Contains("GAME OVER 0", output);
    }
}
