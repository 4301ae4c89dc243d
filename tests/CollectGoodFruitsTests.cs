/*
 * Plays CollectGoodFruits, where each fruit has a turning hand, and a click while the hand is on
 * the dark side fills the green bar. ClickWhile polls every 0.2 s, at most 600 times, clicking the
 * first fruit its predicate picks for as long as the game takes clicks. Fruits are addressed as
 * "fruit(Clone)#n", where n is the fruit's 1-based place in the order FindObjectsOfType returns
 * them.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class CollectGoodFruitsTests
{
    static CollectGoodFruits Game() => UnityEngine.Object.FindObjectsOfType<CollectGoodFruits>()[0];

    static Transform[] Fruits() => UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.name == "fruit(Clone)").ToArray();

    // the hand on the dark side: turned between about 116 and 244 degrees
    static bool Dark(Transform fruit) { float z = fruit.Find("hand").rotation.z; return z >= -1 && z <= -0.85f; }

    // clicks, every fifth of a second, the first fruit that pick chooses, until the game stops taking clicks
    static void ClickWhile(Session s, Func<Transform, bool> pick)
    {
        for (int i = 0; i < 600 && Game().canClick; i++)
        {
            // FindIndex gives -1 when no fruit qualifies, and that step only waits.
            int k = Array.FindIndex(Fruits(), t => pick(t));
            if (k >= 0) s.Exec("click fruit(Clone)#" + (k + 1));
            s.Wait(0.2f);
        }
    }

    [Fact]
    public void ClickingFruitsOnTheDarkSideFillsTheBar()
    {
        var output = Play.Scene("CollectGoodFruits", 1, s =>
        {
            ClickWhile(s, Dark);
            // The bar counts as full from 0.98 of its scale, leaving room for float error.
            Assert.True(Game().greenBar.localScale.x >= 0.98f);
        });
        Assert.DoesNotContain("BAD CLICK", output);
        Assert.Contains("END GAME GOOD", output);
        Assert.Contains("GAME OVER 1", output);
    }

    [Fact]
    public void ClickingFruitsElsewhereEmptiesTheBar()
    {
        var output = Play.Scene("CollectGoodFruits", 1, s =>
        {
            s.Wait(0.5f);
            float bar = Game().greenBar.localScale.x;
            s.Exec("click fruit(Clone)");
            Assert.True(Game().greenBar.localScale.x < bar);
            s.Wait(1.5f);
            var second = Fruits()[1];
            s.Exec("click fruit(Clone)#2");
            // The fruit clicked as "#2" is gone from the scene afterwards.
            Assert.DoesNotContain(second, Fruits());
            // From here on, only fruits whose hand is off the dark side are clicked, so the run
            // ends with GAME OVER 0 and no GOOD CLICK.
            ClickWhile(s, t => !Dark(t));
        });
        Assert.Contains("BAD CLICK", output);
        Assert.DoesNotContain("GOOD CLICK", output);
        Assert.Contains("GAME OVER 0", output);
    }
}
