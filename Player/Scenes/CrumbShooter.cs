/*
 * Builds the CrumbShooter scene. A CrumbLevelManager gets its clips, its own three hearts, a
 * replay button and two level templates kept under the inactive holder. The two levels share one
 * arrow-and-bar prefab. A solid table and a trigger bottom are placed once in the scene, outside
 * the levels. Each level carries its own clock arrow, a ParticleSystem and crumbs with Rigidbody2D
 * bodies that rest on the table.
 */
using DG.Tweening;
using EduUtils.GameUtil;
using UnityEngine;

// CrumbShooter: shoot the crumbs off the table into the bottom before the clock turns; two levels.
public static partial class Scenes
{
    [Scene]
    static void CrumbShooter()
    {
        var assets = Assets();
        Cam();
        var manager = new GameObject("game").AddComponent<CrumbLevelManager>();
        manager.clickFX = Clip("click");
        manager.goodFX = Clip("good");
        // These hearts are built here rather than by Lives(), so they sit at the top left, at x
        // -8, -7.4 and -6.8.
        manager.lifeHud = new GameObject("lives").AddComponent<LifeHUD>();
        manager.lifeHud.hearts = new GameObject[3];
        for (int i = 0; i < 3; i++) manager.lifeHud.hearts[i] = Obj("heart_" + (i + 1), manager.lifeHud.transform, -8 + i * 0.6f, 4.5f);
        manager.replayButton = Box("replay", null, 8, 4.3f);
        // The table spans x -7 to -1, and its top edge is at y -2.0. Crumbs centred at y -1.8 with
        // a height of 0.4 therefore rest right on it.
        Box("table", null, -4, -2.25f, 6, 0.5f);
        Box("bottom", null, 0, -4.75f, 18, 0.5f).GetComponent<BoxCollider2D>().isTrigger = true;
        var arrowBar = CrumbShooterArrowBar(assets);
        // The params list gives each crumb's x: level 1 has two crumbs, at -5 and -3.5, and level
        // 2 has three, at -6, -4.5 and -3.
        manager.levels = new[] { CrumbShooterLevel(assets, 1, arrowBar, -5, -3.5f), CrumbShooterLevel(assets, 2, arrowBar, -6, -4.5f, -3) };
    }

    static CrumbShooterLevel CrumbShooterLevel(Transform assets, int number, ArrowAndBar arrowBar, params float[] xs)
    {
        var level = new GameObject("level_" + number).AddComponent<CrumbShooterLevel>();
        level.transform.parent = assets;
        // Each level gets a clockTime of 20.
        level.clockTime = 20;
        level.arrowBarPrefab = arrowBar;
        level.clockArrow = Obj("clock", level.transform, 6, 4).transform;
        // Unlike the other effects, this one is a plain ParticleSystem with no
        // ParticleSystemCleaner.
        level.goodEffect = new GameObject("goodEffect").AddComponent<ParticleSystem>();
        level.goodEffect.transform.parent = level.transform;
        level.crumbs = new Rigidbody2D[xs.Length];
        for (int i = 0; i < xs.Length; i++)
        {
            level.crumbs[i] = Box("crumb_" + (i + 1), level.transform, xs[i], -1.8f, 0.4f, 0.4f).AddComponent<Rigidbody2D>();
            // Each crumb's mass is set to 0.1.
            level.crumbs[i].mass = 0.1f;
        }
        return level;
    }

    static ArrowAndBar CrumbShooterArrowBar(Transform assets)
    {
        var shot = new GameObject("arrowBar").AddComponent<ArrowAndBar>();
        shot.transform.parent = assets;
        shot.arrow = Obj("arrow", shot.transform).transform;
        Obj("head", shot.arrow, 1, 0);
        // the arrow sweeps its head between level and straight up until the first press pauses it
        var sweep = shot.arrow.gameObject.AddComponent<DOTweenAnimation>();
        sweep.id = "ARROW_ANIM";
        // In DOTween, loops -1 repeats without end, and Yoyo turns the rotation back from z 90
        // toward its start on each alternate loop.
        sweep.endValueV3 = new Vector3(0, 0, 90);
        sweep.loops = -1;
        sweep.loopType = LoopType.Yoyo;
        shot.bar = new GameObject("powerBar").AddComponent<PowerBar>();
        shot.bar.transform.parent = shot.transform;
        // The power bar's visible part sits one unit above the origin.
        shot.bar.bar = Obj("bar", shot.bar.transform, 0, 1).transform;
        return shot;
    }
}
