// BombTheInvisibleMan: watch the footprints until the clock turns, then bomb a lit cell of the path they took.
using System.Collections.Generic;
using System.Linq;
using EduUtils.GameUtil;
using EduUtils.Visual;
using UnityEngine;

public static partial class Scenes
{
    [Scene]
    static void BombTheInvisibleMan()
    {
        Cam();
        var assets = Assets();
        // The game component sits on its own object, with no shared root above it.
        var game = new GameObject("BombTheInvisibleMan").AddComponent<global::BombTheInvisibleMan>();
        game.lifeHUD = Lives();
        game.badFX = Clip("bad");
        game.bamfFX = Clip("bamf");
        game.clickFX = Clip("click");
        game.stepFX = Clip("step");
        game.bombEffectPrefab = Effect(assets, "bombEffect");
        // The footprint prefab sits under the inactive holder, so it stays inactive in the
        // hierarchy, and the path that takes its copies starts empty.
        game.footprintPrefab = Obj("footprint", assets);
        game.footprintPath = new List<ObjectSequence>();
        // The bomb starts at x -20, far to the left of the field.
        game.bomb = Seq("bomb", null, -20, 0, "bomb1", "bomb2");
        // The arrow is a child of the clock, and both sit at (-7, 4).
        game.clockArrow = Obj("clockArrow", Obj("clock", null, -7, 4).transform, -7, 4).transform;
        game.fadeInOut = Obj("fade");
        game.fadeInOutRenderer = game.fadeInOut.GetComponent<SpriteRenderer>();
        // The fade overlay starts as fully transparent black and inactive.
        game.fadeInOutRenderer.color = new Color(0, 0, 0, 0);
        game.fadeInOut.SetActive(false);

        int rows = 4, cols = 6;
        var field = new GameObject("field").transform;
        game.grasses = new MultiDimensionalSpriteArray[rows];
        game.highlights = new MultiDimensionalSpriteArray[rows];
        for (int r = 0; r < rows; r++)
        {
            game.grasses[r] = new MultiDimensionalSpriteArray { elements = new ObjectSequence[cols] };
            game.highlights[r] = new MultiDimensionalSpriteArray { elements = new ObjectSequence[cols] };
            for (int c = 0; c < cols; c++)
            {
                // Cells are 1.4 apart. Columns run from x -4 to 3 (c = 5 gives -4 + 7), and rows
                // run from y 2.5 down to -1.7 (r = 3 gives 2.5 - 4.2).
                float x = -4 + 1.4f * c, y = 2.5f - 1.4f * r;
                // The name alternates p1 and p2 like a checkerboard, for example p1_0_0, p2_0_1
                // and p1_1_1.
                var cell = Obj($"p{1 + (r + c) % 2}_{r}_{c}", field, x, y).transform;
                game.grasses[r].elements[c] = Seq("grass", cell, x, y, "plain", "flowers", "stones");
                // The collider sits on the grass sequence, not on the cell. At size 1.3 on a
                // spacing of 1.4 it leaves a gap of 0.1 between neighbouring cells.
                game.grasses[r].elements[c].gameObject.AddComponent<BoxCollider2D>().size = new Vector2(1.3f, 1.3f);
                // The highlight shares the cell's position and the same [r][c] index as its grass.
                game.highlights[r].elements[c] = Seq("highlight", cell, x, y, "dim", "lit");
            }
        }
    }
}
