// ScareAntsWithBombs: click the good word; its bomb falls and scares ants; the bar at its low end wins.
using System.Linq;
using EduUtils.GameUtil;
using EduUtils.Visual;
using UnityEngine;

public static partial class Scenes
{
    [Scene]
    static void ScareAntsWithBombs()
    {
        var assets = Assets();
        Cam();
        var game = new GameObject("ScareAntsWithBombs").AddComponent<ScareAntsWithBombs>();
        game.lifeHUD = Lives();
        game.goodFX = Clip("good");
        game.badFX = Clip("bad");
        game.bamfFX = Clip("bamf");
        game.starsEffectPrefab = Effect(assets, "stars");
        var kinds = new[] { "red", "black" };
        // One boom effect per bomb kind, in the same order as kinds: red, then black.
        game.goodEffectPrefabs = kinds.Select(k => Effect(assets, "boom_" + k)).ToArray();
        // There are 21 names: good0 to good17 at indices 0–17, then bad0 to bad2 at 18–20.
        var names = Enumerable.Range(0, 18).Select(i => "good" + i).Concat(Enumerable.Range(0, 3).Select(i => "bad" + i)).ToArray();
        game.words = new ObjectSequence[3];
        game.bombs = new ObjectSequence[3];
        for (int i = 0; i < 3; i++)
        {
            // Words and bombs share x -5, 0 and 5, pairing each word with the bomb below it.
            game.words[i] = Seq("word" + i, null, -5 + 5 * i, 4, names);
            game.words[i].gameObject.AddComponent<BoxCollider2D>().size = new Vector2(4, 1);
            // The bomb height is read from the component's bombsYCoord value as it stands at this
            // point.
            game.bombs[i] = Seq("bomb" + i, null, -5 + 5 * i, game.bombsYCoord, kinds);
        }
        game.antPrefab = Obj("ant", assets);
        game.antPrefab.AddComponent<Animator>();
        game.barIndicator = Obj("barIndicator", null, 0, -4.5f).transform;
        // This gives four spawn points: (-10,-1), (10,-1), (-10,-3) and (10,-3).
        game.antSpawnPositions = new[] { -1f, -3f }.SelectMany(y => new[] { -10f, 10f }.Select(x => ScareAntsPoint(x, y))).ToArray();
    }

    static Transform ScareAntsPoint(float x, float y)
    {
        var t = new GameObject("antSpawn").transform;
        t.position = new Vector3(x, y, 0);
        return t;
    }
}
