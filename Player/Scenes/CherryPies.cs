// CherryPies: place the shown fruit on a 4x4 grid; three alike merge; baked pies earn the side ticks of a level.
using System.Linq;
using EduUtils.GameUtil;
using EduUtils.Visual;
using UnityEngine;

public static partial class Scenes
{
    [Scene]
    static void CherryPies()
    {
        Cam();
        var assets = Assets();
        // The fruit template has four states, ending in pie, and only its GameObject is handed on
        // to each level.
        var fruit = Seq("fruit", assets, 0, 0, "cherry", "dough", "brush", "pie").gameObject;
        var tick = Obj("tick", assets);
        // The order matters: CherryLevel takes effects[0], [1] and [2] as the good, puff and end
        // effects.
        var effects = new[] { "sparkle", "puff", "finale" }.Select(n => Effect(assets, n)).ToArray();
        var manager = new GameObject("CherryPies").AddComponent<MakeCherryPiesLevelManager>();
        manager.clickFX = Clip("click");
        manager.goodFX = Clip("good");
        manager.replayButton = Box("replay", null, 5, -4);
        // Each level number also sets how many side sequences its template gets: level 1 has one
        // and level 2 has two.
        manager.levels = new[] { 1, 2 }.Select(n => CherryLevel(assets, n, fruit, tick, effects)).ToArray();
    }

    // a level template with as many side ticks as its number
    static MakeCherryPies CherryLevel(Transform assets, int number, GameObject fruit, GameObject tick, ParticleSystemCleaner[] effects)
    {
        var level = new GameObject("level_" + number);
        level.transform.parent = assets;
        var pies = level.AddComponent<MakeCherryPies>();
        pies.goodEffectPrefab = effects[0];
        pies.puffEffectPrefab = effects[1];
        pies.endEffectPrefab = effects[2];
        pies.fruitObjectPrefab = fruit;
        // thickPrefab takes the tick object.
        pies.thickPrefab = tick;
        pies.rightObject = Seq("next", level.transform, 4, 1, "cherry", "dough", "brush");
        // These side sequences get no states. They stack at x -4.5 from y 1.5 downward, one unit
        // apart, so level 2 has them at 1.5 and 0.5.
        pies.sideObjects = Enumerable.Range(0, number).Select(i => Seq("side_" + i, level.transform, -4.5f, 1.5f - i)).ToArray();
        // The grid has four rows of four cells, indexed grid.elements[r].elements[c].
        pies.grid = new GridRep { elements = new MultiDimensionalGameObjectArray[4] };
        for (int r = 0; r < 4; r++)
        {
            pies.grid.elements[r] = new MultiDimensionalGameObjectArray { elements = new GameObject[4] };
            for (int c = 0; c < 4; c++)
            {
                // Cell (r, c) sits at x c - 1.5 and y 1.5 - r, which centres the grid on the
                // origin: cell_0_0 is at (-1.5, 1.5) and cell_3_3 at (1.5, -1.5).
                var cell = Seq($"cell_{r}_{c}", level.transform, c - 1.5f, 1.5f - r, "empty", "lit", "closed").gameObject;
                // No size is set here, so the collider keeps the default size Unity gives it.
                cell.AddComponent<BoxCollider2D>();
                pies.grid.elements[r].elements[c] = cell;
            }
        }
        return pies;
    }
}
