/*
 * Builds the CatchEggs scene. It wires a CatchEggs component to its sound clips, three effect
 * prefabs and two egg prefabs, all kept under the inactive holder. In the scene it places four
 * hens with Animators, the dog's hand carrying the frying pan sequence, a head sequence, a
 * progress bar and a bottom strip. The pan and the bottom are trigger colliders, so eggs report an
 * overlap with them instead of being stopped.
 */
using UnityEngine;

// CatchEggs: hens lay eggs over the dog's frying pan; a press turns the pan away from the bad eggs.
public static partial class Scenes
{
    [Scene]
    static void CatchEggs()
    {
        var assets = Assets();
        Cam();
        var game = new GameObject("game").AddComponent<CatchEggs>();
        game.goodFX = Clip("good");
        game.badFX = Clip("bad");
        game.chickenFX = Clip("chicken");
        game.goodEffectPrefab = Effect(assets, "omeletteEffect", 1);
        game.goodEggBreakEffectPrefab = Effect(assets, "goodBreakEffect");
        game.badEggBreakEffectPrefab = Effect(assets, "badBreakEffect");
        game.goodEggPrefab = CatchEggsEgg(assets, "egg_good");
        game.badEggPrefab = CatchEggsEgg(assets, "egg_bad");
        game.chickenTransforms = new Transform[4];
        game.chickenAnimators = new Animator[4];
        // The four hens stand at x -3, -1, 1 and 3, and chickenTransforms[i] and
        // chickenAnimators[i] belong to the same hen.
        for (int i = 0; i < 4; i++)
        {
            var hen = Obj("hen_" + (i + 1), null, -3 + 2 * i, 3);
            game.chickenAnimators[i] = hen.AddComponent<Animator>();
            game.chickenTransforms[i] = hen.transform;
        }
        game.dogHandTransform = Obj("hand", null, 0, -2.5f).transform;
        // The pan is a child of the hand, so it follows whatever moves dogHandTransform.
        game.fryingPan = Seq("pan", game.dogHandTransform, 0, -2.5f, "pan_empty", "omelette_small", "omelette_big");
        var pan = game.fryingPan.gameObject.AddComponent<BoxCollider2D>();
        // The pan catches across a band 8 wide and 0.5 tall.
        pan.size = new Vector2(8, 0.5f);
        pan.isTrigger = true;
        game.dogHead = Seq("head", null, -6, -3, "head_waiting", "head_sad", "head_happy");
        game.eggBreakPosition = new GameObject("eggBreak").transform;
        game.eggBreakPosition.position = new Vector3(0, -2, 0);
        game.progressBar = Obj("bar", null, -6, 4.5f).transform;
        // The bar starts at half its width along x.
        game.progressBar.localScale = new Vector3(0.5f, 1, 1);
        // The bottom strip, 18 wide at y -4.8, lies below the pan.
        game.bottom = Box("bottom", null, 0, -4.8f, 18, 0.4f);
        game.bottom.GetComponent<BoxCollider2D>().isTrigger = true;
    }

    /// <summary>
    /// An egg prefab is a blank sprite with a circle collider of radius 0.25 and a Rigidbody2D.
    /// With the body's default settings, gravity pulls its copies down.
    /// </summary>
    static GameObject CatchEggsEgg(Transform assets, string name)
    {
        var egg = Obj(name, assets);
        egg.AddComponent<CircleCollider2D>().radius = 0.25f;
        egg.AddComponent<Rigidbody2D>();
        return egg;
    }
}
