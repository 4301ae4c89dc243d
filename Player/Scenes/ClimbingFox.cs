// ClimbingFox: click the bricks greater than the sum on the sign to build the wall before the fox climbs over.
using System.Linq;
using EduUtils.Visual;
using UnityEngine;

public static partial class Scenes
{
    [Scene]
    static void ClimbingFox()
    {
        Cam();
        var assets = Assets();
        var root = new GameObject("game").transform;
        // The sign's own position, (0, 3.5), is where ClimbingFoxDigits places the question's
        // digits.
        var sign = Obj("sign", root, 0, 3.5f);
        // Bricks 1 to 6 sit at x = -9 + 2.5*i: -6.5, -4, -1.5, 1, 3.5 and 6.
        var bricks = Enumerable.Range(1, 6).Select(i => Box("brick" + i, root, -9 + 2.5f * i, -4, 2, 1)).ToArray();
        var game = root.gameObject.AddComponent<global::ClimbingFox>();
        game.goodFX = Clip("good");
        game.badFX = Clip("bad");
        game.brickFX = Clip("brick");
        game.goodEffectPrefab = Effect(assets, "goodEffect", 1);
        // With dx -3 and -2, and then 2 and 3, the two numbers land at x -3, -2, 2 and 3 on the
        // sign's row.
        game.firstNumbers = new[] { ClimbingFoxDigits("firstTens", sign, -3), ClimbingFoxDigits("firstOnes", sign, -2) };
        game.secondNumbers = new[] { ClimbingFoxDigits("secondTens", sign, 2), ClimbingFoxDigits("secondOnes", sign, 3) };
        game.bricksToClick = bricks;
        game.brickToClickRenderers = bricks.Select(b =>
        {
            // Each brick becomes a one-state sequence whose only child is a face at the brick's x.
            var look = b.AddComponent<ObjectSequence>();
            look.children = new[] { Obj("face", b.transform, b.transform.position.x, -4) };
            return look;
        }).ToArray();
        // Each brick's tens and ones sit 0.3 to the left and right of the brick.
        game.brickNumbers = bricks.Select(b => new MultiDimensionalSpriteArray
        {
            elements = new[] { ClimbingFoxDigits("tens", b, -0.3f), ClimbingFoxDigits("ones", b, 0.3f) }
        }).ToArray();
        game.brickPrefab = Obj("wallBrick", assets);
        game.clockArrow = Obj("clockArrow", root, 7, 3.5f).transform;
        var fox = Obj("fox", root, -1, -2.5f);
        game.foxTransform = fox.transform;
        game.foxAnimator = fox.AddComponent<Animator>();
        // Wall slots alternate between x -3 for even i and x -5 for odd i. Integer division i / 2
        // raises them one unit per pair: slots 0 and 1 at y -2.5, 2 and 3 at -1.5, and 4 and 5 at
        // -0.5.
        game.brickPositions = Enumerable.Range(0, 6).Select(i => Obj("wall" + (i + 1), root, i % 2 == 0 ? -3 : -5, -2.5f + i / 2).transform).ToArray();
        // The two spawn points sit at y 6, above the two slot columns, with the left one at x -5
        // and the right one at x -3.
        game.brickSpawnPosition = new[] { Obj("spawnLeft", root, -5, 6).transform, Obj("spawnRight", root, -3, 6).transform };
        game.sign = sign;
        // The shown and hidden sign positions are marker objects at y 3.5 and y 7.
        game.signDefaultPosition = Obj("signShown", root, 0, 3.5f).transform;
        game.signHiddenPosition = Obj("signHidden", root, 0, 7).transform;
    }

    // a number's digit: a sequence of the states 0 to 9, placed dx from its parent
    static ObjectSequence ClimbingFoxDigits(string name, GameObject parent, float dx)
    {
        // The digit takes its parent's y and gets its x as parent x plus dx, in world space.
        var p = parent.transform.position;
        return Seq(name, parent.transform, p.x + dx, p.y, Enumerable.Range(0, 10).Select(d => d.ToString()).ToArray());
    }
}
