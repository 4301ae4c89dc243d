// ConstructRoad: clear the road's tiles by clicking a tile, then the missing part of the shown word; the ants walk the road.
using System.Collections.Generic;
using System.Linq;
using EduUtils.GameUtil;
using EduUtils.Visual;
using UnityEngine;

public static partial class Scenes
{
    [Scene]
    static void ConstructRoad()
    {
        Cam();
        var assets = Assets();
        var game = new GameObject("ConstructRoad").AddComponent<CondtructRoad>();
        game.lifeHUD = Lives();
        game.clickFX = Clip("click");
        game.goodFX = Clip("good");
        game.badFX = Clip("bad");
        game.goodEffectPrefab = Effect(assets, "goodEffect");
        // The list of good path elements starts empty.
        game.goodPathElements = new List<GameObject>();

        // The grid has 3 rows and 5 columns, 1.6 apart: columns run from x -4 to 2.4, and rows sit
        // at y 3, 1.4 and -0.2.
        int rows = 3, cols = 5;
        // Every tile gets all ten of these states.
        string[] tiles = { "stone", "bush", "tree", "rock", "log", "flowers", "grass", "road", "puddle", "curve" };
        var grid = new GameObject("grid").transform;
        // Tiles are indexed grid[r].elements[c], row first.
        game.grid = Enumerable.Range(0, rows).Select(r => new MultiDimensionalSpriteArray
        {
            elements = Enumerable.Range(0, cols).Select(c => ConstructRoadTile($"tile_{r}_{c}", grid, -4 + 1.6f * c, 3 - 1.6f * r, tiles)).ToArray()
        }).ToArray();
        // Ant starts and exit places share the row heights, so index r of each lines up with grid
        // row r. Row 1, for example, is at y 1.4.
        game.antPositions = Enumerable.Range(0, rows).Select(r => Obj("antStart" + r, null, -6.5f, 3 - 1.6f * r).transform).ToArray();
        game.exitSignPositions = Enumerable.Range(0, rows).Select(r => Obj("exitPlace" + r, null, 5, 3 - 1.6f * r).transform).ToArray();
        game.exitSign = Obj("exit", null, 5, 3).transform;
        // The two ants start side by side at x -6.5 and -7.5, at y 0.
        game.ants = new[] { -6.5f, -7.5f }.Select((x, i) => Obj("ant" + (i + 1), null, x, 0).transform).ToArray();
        game.antControllers = game.ants.Select(a =>
        {
            var ant = a.gameObject.AddComponent<AntController>();
            // The arrow sits half a unit ahead of its ant.
            ant.arrow = Obj("arrow", a, a.position.x + 0.5f, 0);
            ant.antAnimator = a.gameObject.AddComponent<Animator>();
            // Each ant's Animator starts disabled.
            ant.antAnimator.enabled = false;
            ant.thisTransform = a;
            // Both ants share the one exit sign, which starts at row 0's exit place, (5, 3).
            ant.exitSign = game.exitSign;
            return ant;
        }).ToArray();

        // Within a set, the k-th part goes under the k-th stem's object, so in set 0 the part
        // "ple" sits under the stem "ap".
        string[][] stems = { new[] { "ap", "ta", "ca" }, new[] { "rab", "kit", "gar" } };
        string[][] parts = { new[] { "ple", "ble", "mel" }, new[] { "bit", "ten", "den" } };
        game.box = Obj("box", null, 0, -3.2f);
        // sets and setWords each get one child per set, and index s picks the matching child of
        // both.
        game.sets = Seq("sets", game.box.transform, 0, -3.5f, "set1", "set2");
        game.setWords = Seq("words", game.box.transform, -5, -3.5f, "words1", "words2");
        game.setClickables = new MultiDimensionalGameObjectArray[2];
        game.setWordSequences = new ObjectSequence[2];
        game.setWordParts = new MultiDimensionalSpriteArray[2];
        for (int s = 0; s < 2; s++)
        {
            var p = parts[s];
            game.setClickables[s] = new MultiDimensionalGameObjectArray
            {
                elements = p.Select((n, k) => Box(n, game.sets.children[s].transform, 2.5f * k, -3.5f, 2, 1)).ToArray()
            };
            var words = Seq("stems", game.setWords.children[s].transform, -5, -3.5f, stems[s]);
            game.setWordSequences[s] = words;
            game.setWordParts[s] = new MultiDimensionalSpriteArray
            {
                elements = p.Select((n, k) => ConstructRoadPart(n, words.children[k].transform)).ToArray()
            };
        }
        // Hiding the box hides the sets, the words and every part built under it.
        game.box.SetActive(false);
    }

    static ObjectSequence ConstructRoadTile(string name, Transform grid, float x, float y, string[] tiles)
    {
        var tile = Seq(name, grid, x, y, tiles);
        // A collider 1.5 wide on a spacing of 1.6 leaves a gap of 0.1 between tiles.
        tile.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(1.5f, 1.5f);
        // Each tile also carries a dirt child at its own position.
        Obj("dirt", tile.transform, x, y);
        return tile;
    }

    // the missing part of a word, in one of three looks, each with a gap that hides it
    static ObjectSequence ConstructRoadPart(string name, Transform word)
    {
        var part = Seq(name, word, -4, -3.5f, "look1", "look2", "look3");
        // Each of the three looks gets its own gap child.
        foreach (var look in part.children) Obj("gap", look.transform, -4, -3.5f);
        return part;
    }
}
