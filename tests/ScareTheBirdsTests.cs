/*
 * Plays the ScareTheBirds scene by clicking vowels in a letters panel. Missing reads the expected
 * letter from the current word. Five right letters must end the game well. With seed 2, three
 * wrong ones must end it badly and stop new birds from coming.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ScareTheBirdsTests
{
    static ScareTheBirds Game() => Session.Find("game").GetComponent<ScareTheBirds>();
    /// <summary>
    /// The missing letter is the name of the first child of the word's current child.
    /// </summary>
    static string Missing() => Game().word.CurrentChild.transform.GetChild(0).name;
    static int Birds() => Object.FindObjectsOfType<Transform>().Count(t => t.name == "bird(Clone)");

    [Fact]
    public void FiveMissingLettersScareTheBirdsAndEndTheGameGood()
    {
        string output = Play.Scene("ScareTheBirds", 1, s =>
        {
            for (int i = 0; i < 5; i++)
            {
                Assert.NotNull(Session.Find("bird(Clone)"));
                s.Exec("click letters/" + Missing());
                s.Wait(2.1f);
            }
        });
        Assert.Equal(5, output.Split('\n').Count(l => l == "GOOD CLICK"));
        Assert.Contains("GAME OVER 1", output);
        Assert.DoesNotContain("BAD", output);
    }

    [Fact]
    public void ThreeWrongLettersEndTheGameBad()
    {
        string output = Play.Scene("ScareTheBirds", 2, s =>
        {
            // Takes up to three vowels other than the missing one, each of them a wrong click.
            foreach (var letter in new[] { "a", "e", "i", "o", "u" }.Where(l => l != Missing()).Take(3))
                s.Exec("click letters/" + letter);
            Assert.Null(Session.Find("heart1"));
            Assert.Null(Session.Find("heart3"));
            // The bird count must stay the same for 30 s after game over, and TOO MANY BIRDS must
            // never appear.
            int birds = Birds();
            s.Wait(30);
            Assert.Equal(birds, Birds());
        });
        Assert.Equal(3, output.Split('\n').Count(l => l == "BAD CLICK"));
        Assert.Contains("GAME OVER 0", output);
        Assert.DoesNotContain("TOO MANY BIRDS", output);
    }
}
