/*
 * Builds the ChickenMath scene. At the top is a question row: a two-digit first number, a minus, a
 * two-digit second number and equals, next to a clock of which only the arrow is stored. Below it
 * stand five chickens, each with an Animator, a bubble holding two digits and a branch position.
 * Every per-chicken array uses the same index i. Each digit is an ObjectSequence whose states are
 * named "0" to "9".
 */
using System.Linq;
using EduUtils.GameUtil;
using EduUtils.Visual;
using UnityEngine;

// ChickenMath: click a chicken to see its number in its bubble, click it again to answer; the right one flies to the tree.
public static partial class Scenes
{
    /// <summary>
    /// The states are created in order 0 to 9, so a state's index equals its digit.
    /// </summary>
    static ObjectSequence ChickenMathDigit(string name, Transform parent, float x, float y) =>
        Seq(name, parent, x, y, Enumerable.Range(0, 10).Select(i => i.ToString()).ToArray());

    [Scene]
    static void ChickenMath()
    {
        Cam();
        var assets = Assets();
        var game = new GameObject("ChickenMath").AddComponent<ChickenMath>();
        game.goodFX = Clip("good");
        game.badFX = Clip("bad");
        game.chickenFX = Clip("chicken");
        game.goodEffectPrefab = Effect(assets, "goodEffect");
        game.lifeHUD = Lives();

        var question = new GameObject("question").transform;
        // Tens come before ones in each array, half a unit apart, at x -3 and -2.5.
        game.firstNumbers = new[] { ChickenMathDigit("first_tens", question, -3, 4.3f), ChickenMathDigit("first_ones", question, -2.5f, 4.3f) };
        Obj("minus", question, -1.8f, 4.3f);
        game.secondNumbers = new[] { ChickenMathDigit("second_tens", question, -1, 4.3f), ChickenMathDigit("second_ones", question, -0.5f, 4.3f) };
        Obj("equals", question, 0.2f, 4.3f);
        // The clock face is only placed, while its arrow is kept on the game.
        Obj("clock", null, 3, 4.3f);
        game.clockArrowTransform = Obj("clock_arrow", null, 3, 4.3f).transform;

        int n = 5;
        game.chickens = new GameObject[n];
        game.chickenAnimators = new Animator[n];
        game.bubbles = new GameObject[n];
        game.chickenNumbers = new MultiDimensionalSpriteArray[n];
        game.chickenFlyPositions = new Transform[n];
        for (int i = 0; i < n; i++)
        {
            // The chickens stand 3 apart, at x -6, -3, 0, 3 and 6.
            float x = -6 + 3 * i;
            var chicken = Box("chicken" + (i + 1), null, x, -3.5f, 2, 2);
            game.chickens[i] = chicken;
            game.chickenAnimators[i] = chicken.AddComponent<Animator>();
            var bubble = Obj("bubble", chicken.transform, x, -1.5f);
            game.bubbles[i] = bubble;
            game.chickenNumbers[i] = new MultiDimensionalSpriteArray
            {
                elements = new[] { ChickenMathDigit("tens", bubble.transform, x - 0.3f, -1.5f), ChickenMathDigit("ones", bubble.transform, x + 0.3f, -1.5f) }
            };
            // The bubble is deactivated after its digits are built, so they start hidden along
            // with it.
            bubble.SetActive(false);
            game.chickenFlyPositions[i] = new GameObject("branch" + (i + 1)).transform;
            // Branch heights alternate with i % 2: even i gives y 1.5 and odd i gives 2.5.
            game.chickenFlyPositions[i].position = new Vector3(x, 1.5f + i % 2, 0);
        }
    }
}
