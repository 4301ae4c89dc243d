// TrapTheMouse: a 7x7 hex field, cell_i_j in row i from the top and column j from the left (odd rows half a cell to
// the right), as TrapTheMouse reads grid[i].elements[j]; each level walls the mouse in a ring with gaps.
using System.Linq;
using EduUtils.GameUtil;
using EduUtils.Visual;
using UnityEngine;

public static partial class Scenes
{
    [Scene]
    static void TrapTheMouse()
    {
        Cam();
        var assets = Assets();
        var manager = new GameObject("TrapTheMouse").AddComponent<TrapTheMouseLevelManager>();
        manager.clickFX = Clip("click");
        manager.goodFX = Clip("good");
        manager.badFX = Clip("bad");
        manager.lifeHud = new GameObject("lives").AddComponent<LifeHUD>();
        manager.lifeHud.hearts = Enumerable.Range(1, 3).Select(i => Obj("heart_" + i, manager.lifeHud.transform, i - 8, 4)).ToArray();
        var good = Effect(assets, "sparkle");
        var poof = Effect(assets, "poof");
        manager.levels = new[] { 3, 4 }.Select((gaps, i) => TrapLevel(assets, i + 1, gaps, good, poof)).ToArray();
    }

    // a level template: the ring of cells two steps from the mouse is blocked but for evenly spaced gaps
    static TrapTheMouse TrapLevel(Transform assets, int number, int gaps, ParticleSystemCleaner good, ParticleSystemCleaner poof)
    {
        var level = new GameObject("level_" + number);
        level.transform.parent = assets;
        var game = level.AddComponent<TrapTheMouse>();
        game.goodEffectPrefab = good;
        game.poofEffectPrefab = poof;
        game.grid = new MultiDimensionalSpriteArray[7];
        for (int i = 0; i < 7; i++)
        {
            game.grid[i] = new MultiDimensionalSpriteArray { elements = new ObjectSequence[7] };
            for (int j = 0; j < 7; j++)
            {
                var cell = Seq($"cell_{i}_{j}", level.transform, j - 3 + (i % 2 - 1) * 0.5f, (3 - i) * 0.866f, "blocked", "open");
                cell.CurrentChildIndex = 1;
                cell.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(0.9f, 0.8f);
                cell.gameObject.AddComponent<CellController>();
                game.grid[i].elements[j] = cell;
            }
        }
        var ring = game.grid.SelectMany(c => c.elements).Select(c => c.transform.position)
            .Select((p, i) => (i, d: p.magnitude, a: Mathf.Atan2(p.y, p.x))).Where(c => c.d > 1.5f && c.d < 2.1f).OrderBy(c => c.a).ToList();
        for (int k = 0; k < ring.Count; k++)
            if (k % (ring.Count / gaps) != 0) game.grid[ring[k].i / 7].elements[ring[k].i % 7].CurrentChildIndex = 0;
        var mouse = Obj("mouse", game.grid[3].elements[3].transform);
        game.mouse = mouse.transform;
        game.mouseAnimator = mouse.AddComponent<Animator>();
        return game;
    }
}
