// ScareTheBirds: click the letter missing from the pictured word before the birds fill the field.
using System.Linq;
using EduUtils.GameUtil;
using UnityEngine;

public static partial class Scenes
{
    [Scene]
    static void ScareTheBirds()
    {
        Cam();
        var assets = Assets();
        var root = new GameObject("game").transform;
        // The arrays line up by index: "c_t" shows picture "cat" and lacks "a".
        string[] words = { "c_t", "d_g", "h_n", "f_x", "c_w" }, pictures = { "cat", "dog", "hen", "fox", "cow" };
        string[] missing = { "a", "o", "e", "o", "o" }, letters = { "a", "e", "i", "o", "u" };
        var lettersRow = new GameObject("letters").transform;
        lettersRow.parent = root;
        // Five vowel buttons from x -4 to 4, two apart, at y -4.
        var buttons = letters.Select((l, i) => Seq(l, lettersRow, -4 + 2 * i, -4, "idle", "hover", "pressed").gameObject).ToArray();
        foreach (var b in buttons) b.AddComponent<BoxCollider2D>().size = new Vector2(1.5f, 1.5f);
        var word = Seq("word", root, 0, -1, words);
        // Each word child gets a child named after its missing letter, e.g. "a" under the first
        // word.
        for (int i = 0; i < words.Length; i++) Obj(missing[i], word.children[i].transform, 0, -1);
        // global:: is needed because ScareTheBirds inside Scenes names this method.
        var game = root.gameObject.AddComponent<global::ScareTheBirds>();
        game.lifeHUD = ScareTheBirdsLives(root);
        game.scareFX = Clip("scare");
        game.goodFX = Clip("good");
        game.badFX = Clip("bad");
        game.goodEffectPrefab = Effect(assets, "goodEffect", 2);
        game.letterButtons = buttons;
        game.picture = Seq("picture", root, 0, 1, pictures);
        game.word = word;
        game.scareDeviceAnimator = Obj("scareDevice", root, 0, -2.5f).AddComponent<Animator>();
        game.birdPrefab = Obj("bird", assets);
        // This gives four spawn points: (-11,0), (-11,4), (11,0) and (11,4).
        game.birdSpawnPositions = new[] { -11f, 11f }.SelectMany(x => new[] { 0f, 4f }.Select(y => Obj("birdSpawn", root, x, y).transform)).ToArray();
    }

    /// <summary>
    /// Only passes the root on to Lives.
    /// </summary>
    static LifeHUD ScareTheBirdsLives(Transform root)
    {
        var lives = Lives(root);
        return lives;
    }
}
