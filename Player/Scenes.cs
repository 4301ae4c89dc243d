using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using EduUtils.Common;
using EduUtils.GameUtil;
using EduUtils.Visual;
using UnityEngine;

// Marks a scene builder: a static method of Scenes that makes one scene's objects, named as the scene.
[AttributeUsage(AttributeTargets.Method)]
public class SceneAttribute : Attribute { }

// The scene builders (one file a game under Scenes/) and what they share: blank placeholders for art, sound and
// effects; prefabs and level templates under an inactive holder, as assets stand outside a Unity scene.
public static partial class Scenes
{
    static IEnumerable<MethodInfo> Builders() =>
        typeof(Scenes).GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Where(m => m.IsDefined(typeof(SceneAttribute)));

    public static IEnumerable<string> Names() => Builders().Select(m => m.Name).OrderBy(n => n);

    public static void Register()
    {
        foreach (var m in Builders()) Host.AddScene(m.Name, () => m.Invoke(null, null));
    }

    // the holder of prefabs and templates
    static Transform Assets()
    {
        var g = new GameObject("Assets");
        g.SetActive(false);
        return g.transform;
    }

    static Camera Cam(bool eduCam = false)
    {
        var g = new GameObject("Main Camera");
        g.transform.position = new Vector3(0, 0, -10);
        var cam = g.AddComponent<Camera>();
        if (eduCam) g.AddComponent<EDUCam>();
        return cam;
    }

    // an object with a blank sprite, at a world position
    static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0)
    {
        var g = new GameObject(name);
        g.AddComponent<SpriteRenderer>();
        g.transform.parent = parent;
        g.transform.position = new Vector3(x, y, 0);
        return g;
    }

    // a clickable object: a blank sprite with a box collider
    static GameObject Box(string name, Transform parent = null, float x = 0, float y = 0, float w = 1, float h = 1)
    {
        var g = Obj(name, parent, x, y);
        g.AddComponent<BoxCollider2D>().size = new Vector2(w, h);
        return g;
    }

    // a sequence whose children are the named states, the first one shown
    static ObjectSequence Seq(string name, Transform parent, float x, float y, params string[] states)
    {
        var g = new GameObject(name);
        g.transform.parent = parent;
        g.transform.position = new Vector3(x, y, 0);
        var seq = g.AddComponent<ObjectSequence>();
        seq.children = states.Select(s => Obj(s, g.transform, x, y)).ToArray();
        return seq;
    }

    // three hearts at the top right
    static LifeHUD Lives(Transform parent = null)
    {
        var lives = new GameObject("lives").AddComponent<LifeHUD>();
        lives.transform.parent = parent;
        lives.hearts = Enumerable.Range(1, 3).Select(i => Obj("heart" + i, lives.transform, 5 + i, 4.5f)).ToArray();
        return lives;
    }

    static AudioClip Clip(string name = "sound") => AudioClip.Create(name, 1, 1, 44100, false);

    // an effect prefab: it runs for its life, then goes away
    static ParticleSystemCleaner Effect(Transform assets, string name, float life = 0.5f)
    {
        var g = new GameObject(name);
        g.transform.parent = assets;
        g.AddComponent<ParticleSystem>();
        var cleaner = g.AddComponent<ParticleSystemCleaner>();
        cleaner.maxLifeTime = life;
        return cleaner;
    }
}
