/*
 * Builds the FlyingMouse scene by creating a FlyingMouseGame object and filling its public fields:
 * sound clips, effect prefabs, HUD objects, the mouse body, the aiming arrow and the follower
 * camera. The hearts, the lift arrows and the progress bar hang under the camera transform, so
 * they move with the view. The mouse starts kinematic, with its Animator and the FollowerCam
 * disabled. FlyingMouseItem then lays trigger boxes along the course.
 */
using EduUtils.GameUtil;
using UnityEngine;

// FlyingMouse: a press launches the mouse; lift arrows picked up on the way buy climbs; the corn ends the flight.
public static partial class Scenes
{
    [Scene]
    static void FlyingMouse()
    {
        var assets = Assets();
        var cam = Cam();
        var game = new GameObject("game").AddComponent<FlyingMouseGame>();
        game.clickFX = Clip("click");
        game.collectFX = Clip("collect");
        game.goodFX = Clip("good");
        game.badFX = Clip("bad");
        game.bamfFX = Clip("bamf");
        game.mouseLaunchForce = 35;
        game.badEffectPrefab = Effect(assets, "badEffect", 1);
        game.goodEffectPrefab = Effect(assets, "goodEffect", 1);
        game.pickupEffectPrefab = Effect(assets, "pickupEffect");
        game.lifeHUD = new GameObject("lives").AddComponent<LifeHUD>();
        game.lifeHUD.transform.parent = cam.transform;
        game.lifeHUD.hearts = new GameObject[3];
        game.liftArrows = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            game.lifeHUD.hearts[i] = Obj("heart_" + (i + 1), game.lifeHUD.transform, -8 + i * 0.6f, 4.5f);
            // The lift arrows mirror the hearts from the right edge: i = 0 sits at x 8 and i = 2
            // at 6.8. They start hidden.
            game.liftArrows[i] = Obj("lift_" + (i + 1), cam.transform, 8 - i * 0.6f, 4.5f);
            game.liftArrows[i].SetActive(false);
        }
        game.greenBar = Obj("progress", cam.transform, -2, 4.5f).transform;
        var launcher = Obj("launcher", null, -6, -2).transform;
        var mouse = Box("mouse", launcher, -6, -2, 0.8f, 0.6f);
        game.mouse = mouse.AddComponent<Rigidbody2D>();
        game.mouse.isKinematic = true;
        game.mouse.mass = 0.05f;
        game.mouseAnimator = mouse.AddComponent<Animator>();
        game.mouseAnimator.enabled = false;
        game.arrow = Obj("arrow", launcher, -6, -2).transform;
        Obj("head", game.arrow, -5, -1);
        game.followerCam = cam.gameObject.AddComponent<FollowerCam>();
        game.followerCam.enabled = false;
        game.followerCam.target = mouse.transform;
        // startX matches the launcher's x of -6, and endX of 80 lies beyond the corn at 60.
        game.startX = -6;
        game.endX = 80;
        // The five plus items sit at x 5, 15, 25, 35 and 45; only the first is raised to y 3, the
        // rest use y 1.
        for (int i = 0; i < 5; i++) FlyingMouseItem("plus_" + (i + 1), 5 + 10 * i, i == 0 ? 3 : 1, 1, 2);
        FlyingMouseItem("corn", 60, 1.5f, 1.5f, 2);
    }

    /// <summary>
    /// Triggers report overlaps without the mouse bouncing off them.
    /// </summary>
    static void FlyingMouseItem(string name, float x, float y, float w, float h) =>
        Box(name, null, x, y, w, h).GetComponent<BoxCollider2D>().isTrigger = true;
}
