// Phage: drag from one of your shrooms to a connected one to send half its bugs; take all the AI's shrooms.
using System.Linq;
using EduUtils.Visual;
using UnityEngine;

public static partial class Scenes
{
    [Scene]
    static void Phage()
    {
        var assets = Assets();
        Cam(true);
        var game = new GameObject("PhageLevelManager").AddComponent<PhageLevelManager>();
        game.goodFX = Clip("good");
        game.badFX = Clip("bad");
        game.resetartButton = Box("restart", null, 7.5f, 4.2f);
        // The index sets the type, so bugAI gets 0 and bugYou gets 1, matching the playerIndex
        // order set in PhageLevel.
        var bugs = new[] { "bugAI", "bugYou" }.Select((n, i) =>
        {
            var bug = Box(n, assets, 0, 0, 0.3f, 0.3f).AddComponent<PhageBug>();
            bug.type = i;
            bug.gameObject.AddComponent<Rigidbody2D>().isKinematic = true;
            return bug;
        }).ToArray();
        var arrow = Obj("arrow", assets);
        var effects = new[] { Effect(assets, "aiTakes").gameObject, Effect(assets, "youTake").gameObject };
        // Level1 has s1 (-4,0), s2 (4,0) and s3 (0,3), all linked to each other, with 10 bugs
        // each. Level2 links s1 and s2 each to s3 (0,3) and s4 (0,-3) but not to each other, with
        // AI 8 and you 14.
        game.levels = new[]
        {
            PhageLevel(assets, "Level1", new[] { -4f, 0, 4, 0, 0, 3 }, new[] { 0, 1, 0, 2, 1, 2 }, 10, 10),
            PhageLevel(assets, "Level2", new[] { -5f, 0, 5, 0, 0, 3, 0, -3 }, new[] { 0, 2, 0, 3, 1, 2, 1, 3 }, 8, 14),
        };
        foreach (var level in game.levels)
        {
            // Every level shares the same bug prefabs, effects and arrow.
            level.bugPrefabs = bugs;
            level.playerOvertakeEffects = effects;
            ((PhageHumanPlayer)level.players[1]).arrowPrefab = arrow;
        }
    }

    // a level template: shrooms s1.. at xy (s1 the AI's, s2 yours), links as pairs of indices
    static PhageShroomGame PhageLevel(Transform assets, string name, float[] xy, int[] links, int ai, int you)
    {
        var level = new GameObject(name).AddComponent<PhageShroomGame>();
        level.transform.parent = assets;
        // Index 0 is the AI and index 1 the human; playerStartCounts and the bug types follow the
        // same order.
        level.players = new PhagePlayer[] { new GameObject("AIPlayer").AddComponent<PhageAIPlayer>(), new GameObject("HumanPlayer").AddComponent<PhageHumanPlayer>() };
        for (int i = 0; i < 2; i++)
        {
            level.players[i].playerIndex = i;
            level.players[i].transform.parent = level.transform;
        }
        // Consecutive pairs of xy give one shroom each, named s1, s2 and so on. An odd trailing
        // value is ignored.
        var shrooms = Enumerable.Range(0, xy.Length / 2).Select(i => PhageMushroom(level.transform, "s" + (i + 1), xy[2 * i], xy[2 * i + 1])).ToArray();
        foreach (var s in shrooms)
            s.connectedShrooms = Enumerable.Range(0, links.Length).Where(k => shrooms[links[k]] == s).Select(k => shrooms[links[k ^ 1]]).ToArray();
        // The order matches players: s1 goes to the AI at index 0 and s2 to the human at index 1.
        level.startingShrooms = new[] { shrooms[0], shrooms[1] };
        level.playerStartCounts = new[] { ai, you };
        level.defaultGrowInterval = new[] { 2f, 2f };
        return level;
    }

    static PhageShroom PhageMushroom(Transform level, string name, float x, float y)
    {
        var shroom = new GameObject(name).AddComponent<PhageShroom>();
        shroom.transform.parent = level;
        shroom.transform.position = new Vector3(x, y, 0);
        var digits = Enumerable.Range(0, 10).Select(d => d.ToString()).ToArray();
        shroom.shroomSprite = Seq("shroom", shroom.transform, x, y, "free", "ai", "mine");
        shroom.firstDigit = Seq("tens", shroom.transform, x - 0.2f, y, digits);
        // The tens digit starts hidden, so a start count below 10 shows only its ones digit.
        shroom.firstDigit.gameObject.SetActive(false);
        shroom.lastDigit = Seq("ones", shroom.transform, x + 0.2f, y, digits);
        Box("physx", shroom.transform, x, y, 1.2f, 1.2f).GetComponent<BoxCollider2D>().isTrigger = true;
        // Unlike the shroom's other parts, which stay at z 0, this box sits at z -1.
        Box("MouseTarget", shroom.transform, x, y, 1.5f, 1.5f).transform.position = new Vector3(x, y, -1);
        return shroom;
    }
}
