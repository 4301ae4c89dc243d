/*
 * Plays CherryPies on a 4x4 grid, where each click places the fruit kind shown on the right. Kind
 * reads a cell's fruit, and Group counts the connected same-kind fruits that a placement would
 * join. Place scores every empty cell with both and clicks the best one, then waits for the level
 * to accept clicks again. One run merges until both levels end, and the other avoids merges until
 * the grid fills and the scene reloads.
 */
using System.Collections.Generic;
using System.Linq;
using EduUtils.GameUtil;
using EduUtils.Visual;
using UnityEngine;
using Xunit;

public class CherryPiesTests
{
    static MakeCherryPiesLevelManager Manager => Object.FindObjectsOfType<MakeCherryPiesLevelManager>().First();

    /// <summary>
    /// A cell with more than three children holds a fruit, and its kind is the index of the fourth
    /// child's sequence. An empty cell gives -1.
    /// </summary>
    static int Kind(GameObject cell) =>
        cell.transform.childCount > 3 ? (int)cell.transform.GetChild(3).GetComponent<ObjectSequence>().CurrentChildIndex : -1;

    // how many fruits of kind k a fruit put at (r, c) joins with itself
    static int Group(GridRep grid, GridPoint p, int k, HashSet<GridPoint> seen)
    {
        // seen stops the flood fill from counting a cell twice. p itself counts 1 even when empty,
        // so a spot next to two same-kind fruits in a line gives 3.
        if (!seen.Add(p)) return 0;
        return 1 + grid.getNeighbors(p).Where(n => Kind(grid[n.x][n.y]) == k).Sum(n => Group(grid, n, k, seen));
    }

    // puts the shown fruit where it makes a merge (merge) or where it stays apart (!merge), then waits for the next
    static GameObject Place(Session s, bool merge)
    {
        var level = Manager.currentLevel;
        int k = (int)level.rightObject.CurrentChildIndex;
        var grid = level.grid;
        // The sixteen indexes map row by row, so 6 becomes (1, 2).
        var cells = Enumerable.Range(0, 16).Select(i => new GridPoint(i / 4, i % 4)).Where(p => Kind(grid[p.x][p.y]) < 0);
        var best = cells.OrderByDescending(p =>
        {
            int n = Group(grid, p, k, new HashSet<GridPoint>());
            int others = grid.getNeighbors(p).Count(q => Kind(grid[q.x][q.y]) >= 0 && Kind(grid[q.x][q.y]) != k);
            // When merging, a group of three or more scores above 1000, higher kinds first, and a
            // smaller group scores 10 per fruit. When avoiding merges, each joined fruit costs
            // 100. Unlike neighbours lower the merge score and raise the avoid score, so n 3, k 2
            // and one unlike neighbour give 1199.
            return merge ? (n >= 3 ? 1000 + 100 * k : 10 * n) - others : -100 * n + others;
        }).First();
        var cell = grid[best.x][best.y];
        s.Exec("click " + cell.name);
        // The wait is at most 40 steps of 0.25 s, about 10 s, and it stops early if the manager
        // has no current level.
        for (int i = 0; i < 40 && Manager.currentLevel != null && !Manager.currentLevel.canClick; i++) s.Wait(0.25f);
        return cell;
    }

    [Fact]
    public void BakedPiesFillTheTicksOfBothLevels()
    {
        var output = Play.Scene("CherryPies", 1, s =>
        {
            s.Wait(0.1f);
            for (int n = 0; n < 200 && Manager.currentLevelIndex < Manager.levels.Length; n++) Place(s, true);
        });
        Assert.Equal(2, output.Split("END LEVEL GOOD").Length - 1);
        Assert.Contains("GAME OVER 1", output);
    }

    [Fact]
    public void AFullGridReloadsTheScene()
    {
        var output = Play.Scene("CherryPies", 1, s =>
        {
            s.Wait(0.1f);
            var first = Manager;
            var cell = Place(s, false);
            s.Exec("click " + cell.name);
            // Clicking an occupied cell again leaves it with its four children and the level still
            // clickable.
            Assert.Equal(4, cell.transform.childCount);
            Assert.True(first.currentLevel.canClick);
            for (int n = 0; n < 100 && first != null; n++) Place(s, false);
            // Unity's overloaded == makes the destroyed manager compare equal to null, which shows
            // the scene was reloaded.
            Assert.True(first == null);
            s.Wait(0.1f);
            Assert.All(Manager.currentLevel.grid.elements.SelectMany(r => r.elements), c => Assert.Equal(-1, Kind(c)));
        });
        Assert.Contains("GRID FULL, END GAME BAD", output);
        Assert.DoesNotContain("GAME OVER", output);
    }
}
