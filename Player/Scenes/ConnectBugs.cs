// ConnectBugs: click two bugs whose words belong together (synonyms, then antonyms); both parts end the game good.
using System.Linq;
using EduUtils.GameUtil;
using EduUtils.Visual;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// Both word lists hold 12 words in pairs of neighbouring entries: big with large, small with
    /// little, and so on. The antonym list has big with small and hot with cold.
    /// </summary>
    static readonly string[] ConnectBugsSynonyms = { "big", "large", "small", "little", "happy", "glad", "fast", "quick", "start", "begin", "end", "finish" };
    static readonly string[] ConnectBugsAntonyms = { "big", "small", "hot", "cold", "up", "down", "day", "night", "old", "new", "happy", "sad" };

    [Scene]
    static void ConnectBugs()
    {
        var assets = Assets();
        Cam();
        var game = new GameObject("ConnectBugs").AddComponent<ConnectBugs>();
        game.lifeHUD = Lives();
        game.goodFX = Clip("good");
        game.badFX = Clip("bad");
        game.clickFX = Clip("click");
        game.midro = Clip("midro");
        game.puff1EffectPrefab = Effect(assets, "puff1");
        game.puff2EffectPrefab = Effect(assets, "puff2");
        var bug = new GameObject("bug");
        bug.transform.parent = assets;
        var kinds = bug.AddComponent<ObjectSequence>();
        // The bug prefab is a sequence of two kinds, ladybug and beetle.
        kinds.children = new[] { ConnectBugsKind("ladybug", bug.transform), ConnectBugsKind("beetle", bug.transform) };
        // As a kinematic trigger, the bug reports overlaps without being moved by physics.
        bug.AddComponent<CircleCollider2D>().isTrigger = true;
        bug.AddComponent<Rigidbody2D>().isKinematic = true;
        bug.AddComponent<BugController>();
        game.bugPrefab = bug;
        game.dotPrefab = Obj("dot", assets);
        // There are 8 spawn points, laid out row by row: y -2 first, then y 2, each with x -6, -2,
        // 2 and 6. Index 0 is (-6, -2) and index 4 is (-6, 2).
        game.spawnPoints = new[] { -2f, 2f }.SelectMany(y => new[] { -6f, -2f, 2f, 6f }.Select(x => ConnectBugsPoint(x, y))).ToArray();
    }

    static GameObject ConnectBugsKind(string name, Transform bug)
    {
        var kind = new GameObject(name);
        kind.transform.parent = bug;
        // Each kind switches between a synonyms sequence and an antonyms sequence, and each of
        // these has the 12 words as states.
        kind.AddComponent<ObjectSequence>().children = new[]
        {
            Seq("synonyms", kind.transform, 0, 0, ConnectBugsSynonyms).gameObject,
            Seq("antonyms", kind.transform, 0, 0, ConnectBugsAntonyms).gameObject
        };
        // The animated sprite sits beside the word sequences, under the same kind.
        Obj("sprite", kind.transform).AddComponent<Animator>();
        return kind;
    }

    static Transform ConnectBugsPoint(float x, float y)
    {
        // A spawn point is a bare transform with no sprite.
        var t = new GameObject("spawnPoint").transform;
        t.position = new Vector3(x, y, 0);
        return t;
    }
}
