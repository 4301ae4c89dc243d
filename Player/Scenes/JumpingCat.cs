// JumpingCat: click the cheeses from the lowest number to the highest; the cat jumps and the digits fly up.
using System.Linq;
using EduUtils.GameUtil;
using EduUtils.Visual;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// Passes the names "0" to "9" in order, so a digit's position in the list equals its value.
    /// </summary>
    static ObjectSequence JumpingCatDigit(string name, Transform parent, float x, float y) =>
        Seq(name, parent, x, y, Enumerable.Range(0, 10).Select(i => i.ToString()).ToArray());

    [Scene]
    static void JumpingCat()
    {
        Cam();
        var assets = Assets();
        // Inside Scenes the name JumpingCat means this method, so global:: is needed to reach the
        // component type.
        var game = new GameObject("JumpingCat").AddComponent<global::JumpingCat>();
        game.lifeHud = Lives();
        game.goodFX = Clip("good");
        game.badFX = Clip("bad");
        game.goodEffectPrefab = Effect(assets, "goodEffect");
        game.finalGoodEffectPrefab = Effect(assets, "finalGoodEffect", 1);
        game.catTransform = Obj("cat", null, 0, 7.78f).transform;
        game.catAnimator = game.catTransform.gameObject.AddComponent<Animator>();

        int n = 5;
        // Reads the component's own field values as they stand right after AddComponent.
        float y = game.catOriginalYOnCheese - game.cheeseTopYOffset;
        game.cheeses = new GameObject[n];
        game.numberPlates = new GameObject[n];
        game.upNumberBgs = new GameObject[n];
        game.cheeseDigits = new Transform[n];
        game.numbers = new MultiDimensionalSpriteArray[n];
        for (int i = 0; i < n; i++)
        {
            // Five cheeses two units apart, centred on 0: x = -4, -2, 0, 2, 4.
            float x = -4 + 2 * i;
            var cheese = Box("cheese" + (i + 1), null, x, y, 1.6f, 1);
            game.cheeses[i] = cheese;
            game.numberPlates[i] = Obj("plate", cheese.transform, x, y);
            var digits = new GameObject("digits").transform;
            digits.parent = cheese.transform;
            digits.position = new Vector3(x, y, 0);
            game.cheeseDigits[i] = digits;
            // Each cheese number has two digits, tens at x - 0.25 and ones at x + 0.25, both under
            // the digits holder.
            game.numbers[i] = new MultiDimensionalSpriteArray
            {
                elements = new[] { JumpingCatDigit("tens", digits, x - 0.25f, y), JumpingCatDigit("ones", digits, x + 0.25f, y) }
            };
            // The slots share the cheeses' x but sit at y 3.5, unparented, and start hidden.
            game.upNumberBgs[i] = Obj("slot" + (i + 1), null, -4 + 2 * i, 3.5f);
            game.upNumberBgs[i].SetActive(false);
        }
    }
}
