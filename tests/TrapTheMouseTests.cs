/*
 * Plays the TrapTheMouse scene by clicking grid cells; a cell whose child index is 0 counts as
 * blocked. Escape runs a breadth-first search from the mouse's cell with one extra cell treated as
 * blocked. It returns the shortest distance to an edge cell and the number of shortest routes
 * there. The first test uses it to pick the best cell to block. The second blocks the cell
 * farthest from the mouse so that it escapes each time.
 */
using System.Collections.Generic;
using System.Linq;
using EduUtils.Visual;
using UnityEngine;
using Xunit;

public class TrapTheMouseTests
{
    static TrapTheMouseLevelManager Manager => Object.FindObjectsOfType<TrapTheMouseLevelManager>().First();
    static TrapTheMouse Level => Manager.currentLevel;
    /// <summary>
    /// The mouse's cell is the ObjectSequence on the mouse's parent.
    /// </summary>
    static ObjectSequence MouseCell => Level.mouse.parent.GetComponent<ObjectSequence>();
    static IEnumerable<ObjectSequence> Open => Level.grid.SelectMany(c => c.elements).Where(c => c.CurrentChildIndex != 0 && c != MouseCell);

    // the mouse's shortest way out through open cells, and how many such ways, with one more cell blocked
    static (int, long) Escape(ObjectSequence blocked)
    {
        // The mouse's cell starts at distance 0 with exactly one way to reach it.
        var dist = new Dictionary<ObjectSequence, int> { [MouseCell] = 0 };
        var ways = new Dictionary<ObjectSequence, long> { [MouseCell] = 1 };
        var queue = new Queue<ObjectSequence>(dist.Keys);
        while (queue.Count > 0)
        {
            var c = queue.Dequeue();
            // Cells at child index 0 and the extra blocked cell are skipped.
            foreach (var n in c.GetComponent<CellController>().neighbours.Where(n => n.CurrentChildIndex != 0 && n != blocked))
            {
                // The first visit sets the distance and queues the cell with zero ways counted so
                // far.
                if (!dist.ContainsKey(n)) { dist[n] = dist[c] + 1; ways[n] = 0; queue.Enqueue(n); }
                // Every predecessor one step closer adds its ways. Cells leave the queue in order
                // of distance, so a cell's count is complete before it is expanded. A cell reached
                // from two distance-1 cells gets 1 + 1 = 2.
                if (dist[n] == dist[c] + 1) ways[n] += ways[c];
            }
        }
        // Exits are reached cells whose grid x or y is a multiple of 6, such as 0 or 6.
        var exits = dist.Keys.Where(c => { var p = c.GetComponent<CellController>().position; return p.x % 6 == 0 || p.y % 6 == 0; }).ToList();
        // With no exit reachable the block ranks first under the descending sort below.
        if (exits.Count == 0) return (int.MaxValue, 0);
        int d = exits.Min(c => dist[c]);
        // Returns the shortest exit distance and the total number of shortest routes to all exits
        // at that distance.
        return (d, exits.Where(c => dist[c] == d).Sum(c => ways[c]));
    }

    // clicks the chosen open cell when the mouse sits still
    static void Play(Session s, System.Func<ObjectSequence> choose)
    {
        // Clicks only when a level exists and accepts clicks; the 0.6 s wait happens either way.
        if (Level != null && Level.canClick) s.Exec("click " + choose().name);
        s.Wait(0.6f);
    }

    [Fact]
    public void BlockingTheGapsTrapsTheMouseInBothLevels()
    {
        // global:: is needed because the local method Play hides the Play class here.
        var output = global::Play.Scene("TrapTheMouse", 1, s =>
        {
            for (int n = 0; n < 60 && Manager.currentLevelIndex < Manager.levels.Length; n++)
                Play(s, () => Open.OrderByDescending(c => Escape(c).Item1).ThenBy(c => Escape(c).Item2).First());
            s.Wait(1.5f);
            Assert.All(Manager.lifeHud.hearts, h => Assert.True(h.activeSelf));
        });
        Assert.Equal(2, output.Split("MOUSE TRAPPED").Length - 1);
        Assert.Contains("GAME OVER 1", output);
    }

    [Fact]
    public void EscapesCostTheLivesAndEndTheGameBad()
    {
        var output = global::Play.Scene("TrapTheMouse", 1, s =>
        {
            s.Wait(0.1f);
            // Clicking the mouse's own cell must leave it open and clicks still accepted.
            s.Exec("click " + MouseCell.name);
            Assert.True(Level.canClick);
            Assert.NotEqual(0u, MouseCell.CurrentChildIndex);
            for (int n = 0; n < 300 && Manager.lifeHud.hearts.Any(h => h.activeSelf); n++)
                Play(s, () => Open.OrderByDescending(c => (c.transform.position - Level.mouse.position).magnitude).First());
            // each escaped mouse ran out away from the field (cells lie within 3.5 across, 2.6 up and down)
            var escaped = Object.FindObjectsOfType<Transform>().Where(t => t.name == "mouse" && t.parent == null).ToList();
            // Escaped mice are found as root objects named "mouse".
            Assert.Equal(3, escaped.Count);
            Assert.All(escaped, m => Assert.True(System.Math.Abs(m.position.x) > 5 || System.Math.Abs(m.position.y) > 5));
        });
        Assert.Equal(3, output.Split("MOUSE ESCAPED").Length - 1);
        Assert.Contains("GAME OVER 0", output);
    }
}
