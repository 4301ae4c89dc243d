// SmashLetters: press when the letter over the cat is the one missing under it; five letters end the game good.
using System.Linq;
using EduUtils.GameUtil;
using UnityEngine;

public static partial class Scenes
{
    [Scene]
    static void SmashLetters()
    {
        var assets = Assets();
        Cam(true);
        // the German alphabet: 30 letters, so every third one, the missing ones, keeps its place as the up letter wraps
        var letters = Enumerable.Range(0, 26).Select(i => ((char)('A' + i)).ToString()).Concat(new[] { "Ä", "Ö", "Ü", "ß" }).ToArray();
        var game = new GameObject("SmashLetters").AddComponent<SmashLetters>();
        game.lifeHud = new GameObject("lives").AddComponent<LifeHUD>();
        game.lifeHud.hearts = Enumerable.Range(1, 3).Select(i => Obj("heart" + i, game.lifeHud.transform, -9 + i, 4.5f)).ToArray();
        game.goodFX = Clip("good");
        game.badFX = Clip("bad");
        game.closeCollider = Box("close", null, 8, 4.5f).GetComponent<BoxCollider2D>();
        game.goodEffectPrefab = Effect(assets, "stars");
        game.catAnimator = Obj("cat", null, 0, 0).AddComponent<Animator>();
        game.upLetterSequence = Seq("upLetter", null, 0, 2, letters);
        game.upLetter = game.upLetterSequence.gameObject;
        var letter = Seq("letter", assets, 0, 0, letters).gameObject;
        letter.AddComponent<BoxCollider2D>();
        letter.AddComponent<Rigidbody2D>().isKinematic = true;
        game.letterPrefab = letter;
        game.letterSpawnPosition = new GameObject("letterSpawn").transform;
        game.letterSpawnPosition.position = new Vector3(9, -2, 0);
        game.initialWall = SmashLettersWall("initialWall", 0);
        game.endWall = SmashLettersWall("endWall", -4);
    }

    static GameObject SmashLettersWall(string name, float x)
    {
        var g = new GameObject(name);
        g.transform.position = new Vector3(x, -2, 0);
        var c = g.AddComponent<BoxCollider2D>();
        c.size = new Vector2(0.2f, 1);
        c.isTrigger = true;
        return g;
    }
}
