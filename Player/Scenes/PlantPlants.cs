// PlantPlants: click the arrows so that their plantings fill every box of the row before the clock turns.
using System.Linq;
using EduUtils.GameUtil;
using EduUtils.Visual;
using UnityEngine;

public static partial class Scenes
{
    [Scene]
    static void PlantPlants()
    {
        Cam();
        var assets = Assets();
        var manager = new GameObject("PlantPlants").AddComponent<PlantPlantsLevelManager>();
        manager.lifeHUD = Lives();
        manager.clickFX = Clip("click");
        manager.goodFX = Clip("good");
        manager.badFX = Clip("bad");
        manager.plantFX = Clip("plant");
        manager.restartButton = Box("restart", null, 7, -4);
        // The arrow is a child of the clock and shares its position (-7, 4).
        manager.clockArrow = Obj("clockArrow", Obj("clock", null, -7, 4).transform, -7, 4).transform;
        var good = Effect(assets, "goodEffect");
        var poof = Effect(assets, "poofEffect", 0.3f);
        // n = 2 builds "level1" with 2 arrows over 3 boxes; n = 3 builds "level2" with 3 arrows
        // over 4 boxes.
        manager.levels = new[] { 2, 3 }.Select(n => PlantPlantsLevel(assets, "level" + (n - 1), n, good, poof)).ToArray();
    }

    // n arrows over n + 1 boxes in a row: arrow k plants box k and the box after it
    static global::PlantPlants PlantPlantsLevel(Transform assets, string name, int n, ParticleSystemCleaner good, ParticleSystemCleaner poof)
    {
        var level = new GameObject(name).AddComponent<global::PlantPlants>();
        level.transform.parent = assets;
        level.goodEffectPrefab = good;
        level.poofEffectPrefab = poof;
        // Boxes are two units apart from x -3, so n = 2 gives -3, -1 and 1.
        level.pieces = Enumerable.Range(0, n + 1).Select(k => Obj("box" + (k + 1), level.transform, -3 + 2 * k, -1)).ToArray();
        level.pieceControllers = level.pieces.Select((p, k) =>
        {
            // Each box gets a hidden plant sequence at its own position.
            Seq("plant", p.transform, -3 + 2 * k, -1, "flower", "tulip", "sunflower").gameObject.SetActive(false);
            var c = p.AddComponent<PieceController>();
            // Each box points to the box on its right; the last box (k = n) has none.
            c.nextPiece = k < n ? level.pieces[k + 1] : null;
            c.isNextPieceFinal = true;
            return c;
        }).ToArray();
        // Arrow k sits at x -2 + 2k, halfway between box k (-3 + 2k) and box k + 1, and raised to
        // y 1.
        level.arrows = Enumerable.Range(0, n).Select(k => Seq("arrow" + (k + 1), level.transform, -2 + 2 * k, 1, "up", "pressed")).ToArray();
        level.arrowControllers = level.arrows.Select((a, k) =>
        {
            a.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(1.5f, 1);
            var c = a.gameObject.AddComponent<ArrowController>();
            // Only box k is listed here; the box after it is reached through that box's nextPiece.
            c.firstPieces = new[] { level.pieces[k] };
            return c;
        }).ToArray();
        return level;
    }
}
