// RunningAnts: the ground runs under three ants; click the upper form that fills the hole ahead.
using System.Linq;
using EduUtils.Visual;
using UnityEngine;

public static partial class Scenes
{
    [Scene]
    static void RunningAnts()
    {
        var assets = Assets();
        Cam();
        var game = new GameObject("RunningAnts").AddComponent<RunningAnts>();
        game.endPosX = -26;
        game.moveSpeed = 40;
        game.goodFX = Clip("good");
        game.badFX = Clip("bad");
        game.goodEffectPrefab = Effect(assets, "goodEffect");
        var bg = new GameObject("Background").transform;
        game.background = bg;
        // The pairs give ground from -6 to 5.25, 6.75 to 13.25, 14.75 to 21.25 and 22.75 to 50.
        // This leaves 1.5-wide gaps centred at 6, 14 and 22.
        float[] edges = { -6, 5.25f, 6.75f, 13.25f, 14.75f, 21.25f, 22.75f, 50 };
        for (int i = 0; i < edges.Length; i += 2)
            Box("ground", bg, (edges[i] + edges[i + 1]) / 2, -2.5f, edges[i + 1] - edges[i], 1);
        string[] kinds = { "square", "circle", "star" };
        // Holes at 6 + 8i give 6, 14 and 22, exactly the gap centres, in the order square, circle,
        // star.
        game.bgForms = kinds.Select((k, i) => Seq("hole_" + k, bg, 6 + 8 * i, -2.5f, "empty", "ask", "filled")).ToArray();
        // Only the "filled" child (index 2) gets a collider, 1.5 wide like the gap it plugs.
        foreach (var hole in game.bgForms) hole.children[2].AddComponent<BoxCollider2D>().size = new Vector2(1.5f, 1);
        // Checkpoints at 10.5 and 18.5 fall between the holes and ride with the ground.
        game.checkpoints = new[] { 10.5f, 18.5f }.Select((x, i) => RunningAntsTrigger("check" + (i + 1), bg, x, -1.75f, 0.2f, 1)).ToArray();
        // The bottom trigger is not under bg, so it stays in place below the ground at y -5.
        game.bottom = RunningAntsTrigger("bottom", null, 0, -5, 12, 1).gameObject;
        game.ants = new Transform[3];
        game.ghosts = new Transform[3];
        for (int i = 0; i < 3; i++)
        {
            // Ants line up 0.8 apart behind x 0 (0, -0.8, -1.6) with ordinary dynamic bodies.
            var ant = Box("ant" + (i + 1), null, -0.8f * i, -1.75f, 0.5f, 0.5f);
            ant.AddComponent<Rigidbody2D>();
            game.ants[i] = ant.transform;
            game.ghosts[i] = Obj("ghost" + (i + 1), null, -0.8f * i, -1.75f).transform;
            game.ghosts[i].gameObject.SetActive(false);
        }
        // OrderBy sorts alphabetically to circle, square, star at x -3, 0 and 3. This differs from
        // the hole order.
        game.upperForms = kinds.OrderBy(k => k).Select((k, i) => Box("form_" + k, null, -3 + 3 * i, 3)).ToArray();
    }

    static Transform RunningAntsTrigger(string name, Transform parent, float x, float y, float w, float h)
    {
        var g = Box(name, parent, x, y, w, h);
        g.GetComponent<BoxCollider2D>().isTrigger = true;
        return g.transform;
    }
}
