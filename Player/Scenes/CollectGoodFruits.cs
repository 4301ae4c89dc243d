// CollectGoodFruits: fruits pop up with a turning hand; click one while the hand's tip is on the dark (lower) side.
using UnityEngine;

public static partial class Scenes
{
    [Scene]
    static void CollectGoodFruits()
    {
        var assets = Assets();
        Cam();
        var game = new GameObject("CollectGoodFruits").AddComponent<CollectGoodFruits>();
        // New fruit are spaced by fruitSpawnTime, which is set to 1 here.
        game.fruitSpawnTime = 1;
        game.goodFX = Clip("good");
        game.badFX = Clip("bad");
        game.bamfFX = Clip("bamf");
        game.goodEffectPrefab = Effect(assets, "goodEffect");
        game.puffEffectPrefab = Effect(assets, "puffEffect");
        // The fruit prefab carries a child hand, and the hand carries a tip 0.6 above it.
        var fruit = Box("fruit", assets);
        var hand = Obj("hand", fruit.transform);
        Obj("tip", hand.transform, 0, 0.6f);
        game.fruitPrefab = fruit;
        var bird = Box("bird", null, 11.5f, 0, 1.5f, 1);
        bird.GetComponent<BoxCollider2D>().isTrigger = true;
        // The bird is a kinematic trigger, so it reports overlaps without being pushed. It starts
        // at x 11.5.
        bird.AddComponent<Rigidbody2D>().isKinematic = true;
        game.bird = bird;
        game.birdTransform = bird.transform;
        game.greenBar = Obj("greenBar", null, -6, 4.7f).transform;
        // barEnd is placed at x -2 before the bar is scaled. Halving the bar's x scale afterwards
        // halves its offset of 4 from the bar, so it ends up at x -4.
        Obj("barEnd", game.greenBar, -2, 4.7f);
        game.greenBar.localScale = new Vector3(0.5f, 1, 1);
    }
}
