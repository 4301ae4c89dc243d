// RunningFox: unscramble the word and click its picture; the cage drops on the running fox.
using System.Linq;
using EduUtils.GameUtil;
using EduUtils.Visual;
using UnityEngine;

public static partial class Scenes
{
    [Scene]
    static void RunningFox()
    {
        Cam();
        var assets = Assets();
        var root = new GameObject("game").transform;
        string[] words = { "cat", "dog", "hen", "cow", "pig" };
        var board = new GameObject("board");
        board.transform.parent = root;
        // Four pictures at x -4.5, -1.5, 1.5 and 4.5, each able to show any of the five words.
        var pictures = Enumerable.Range(1, 4).Select(i => Seq("picture" + i, board.transform, -7.5f + 3 * i, -0.5f, words)).ToArray();
        foreach (var p in pictures) p.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(2.5f, 2.5f);
        // The word sequence has one child per word, word1 to word5, in the same order as words.
        var word = Seq("word", board.transform, 0, 3, words.Select((w, i) => "word" + (i + 1)).ToArray());
        // For word i, one letter sequence per letter is placed under word.children[i] at x k - 1.
        // Each sequence offers that word's letters in order, so "cat" gives three sequences each
        // holding c, a and t.
        var parts = words.Select((w, i) => new MultiDimensionalSpriteArray
        {
            elements = Enumerable.Range(0, w.Length).Select(k => Seq("letter" + (k + 1), word.children[i].transform, k - 1, 3,
                w.Select(c => c.ToString()).ToArray())).ToArray()
        }).ToArray();
        var fox = Obj("fox", root, -5, -3.5f);
        // global:: reaches the component type, because RunningFox here names the scene method.
        var game = root.gameObject.AddComponent<global::RunningFox>();
        var lives = Lives(root);
        game.lifeHUD = lives;
        game.goodFX = Clip("good");
        game.badFX = Clip("bad");
        game.fightFX = Clip("fight");
        game.goodEffectPrefab = Effect(assets, "goodEffect", 1);
        game.foxAnimator = fox.AddComponent<Animator>();
        game.chickens = Obj("chickens", root, 12, -3.5f);
        game.chickens.SetActive(false);
        // The cage starts high at y 8, directly above the fox's x of -5.
        game.cage = Seq("cage", root, -5, 8, "plain", "last");
        game.board = board;
        // The two fields are 10 apart.
        game.movingBgs = new[] { Obj("field1", root, 0, -2).transform, Obj("field2", root, 10, -2).transform };
        game.picturesToClick = pictures.Select(p => p.gameObject).ToArray();
        game.pictures = pictures;
        game.word = word;
        game.wordParts = parts;
        game.fighting = Obj("fighting", root, -3, -3.5f);
        game.fighting.SetActive(false);
    }
}
