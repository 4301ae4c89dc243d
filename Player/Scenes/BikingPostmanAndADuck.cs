// BikingPostmanAndADuck: click the road sign that the sentence names while the postman rides on.
using System.Linq;
using EduUtils.GameUtil;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// The Scene attribute puts this method in Scenes.Names() and Register(), so its name,
    /// BikingPostmanAndADuck, is also the scene name given on the command line.
    /// </summary>
    [Scene]
    static void BikingPostmanAndADuck()
    {
        Cam();
        var assets = Assets();
        var root = new GameObject("game").transform;
        string[] names = { "stop", "school", "bridge", "crossing" };
        // Each inner array names the signs one sentence asks for, and each entry becomes a child
        // named "sign_" plus that word, placed at x -2 + 4*j. In sentence 1, for example,
        // sign_stop sits at x -2 and sign_school at x 2.
        string[][] sentences = { new[] { "stop", "school" }, new[] { "bridge", "crossing" }, new[] { "school", "bridge" },
            new[] { "crossing", "stop" }, new[] { "bridge" } };
        var row = new GameObject("signs").transform;
        row.parent = root;
        // The signs run left to right, 3.3 apart, starting at x -5: stop at -5, school at -1.7,
        // bridge at 1.6 and crossing at 4.9.
        var signs = names.Select((n, i) => Box(n, row, -5 + 3.3f * i, -3.5f, 2, 1.5f)).ToArray();
        // There is one state per sentence, named sentence1 to sentence5, so sentence.children[i]
        // in the loop below belongs to sentences[i].
        var sentence = Seq("sentence", root, 0, 2, sentences.Select((s, i) => "sentence" + (i + 1)).ToArray());
        for (int i = 0; i < sentences.Length; i++)
            for (int j = 0; j < sentences[i].Length; j++)
                Seq("sign_" + sentences[i][j], sentence.children[i].transform, -2 + 4 * j, 2, "question", "picture").CurrentChildIndex = 1;
        var game = root.gameObject.AddComponent<global::BikingPostmanAndADuck>();
        var lives = Lives(root);
        game.lifeHUD = lives;
        game.goodFX = Clip("good");
        game.badFX = Clip("bad");
        game.goodEffectPrefab = Effect(assets, "goodEffect", 1);
        game.sentence = sentence;
        game.postmanAnimator = Obj("postman", root, -2, -1).AddComponent<Animator>();
        game.duck = Obj("duck", root, 2, -1);
        game.duck.SetActive(false);
        game.signs = signs;
        game.signRenderers = signs.Select(s => s.GetComponent<SpriteRenderer>()).ToArray();
        // The two road pieces start 10 apart, at x 0 and x -10.
        game.movingBgs = new[] { Obj("road1", root, 0, -1).transform, Obj("road2", root, -10, -1).transform };
    }
}
