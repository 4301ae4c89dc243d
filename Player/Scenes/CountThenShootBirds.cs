/*
 * Builds the CountThenShootBirds scene. A question row holds a two-digit first number, a
 * plus-or-minus sign sequence, a one-digit second number and equals, and a canon sits below it. It
 * also places three birds, each with body and wings, an Animator, a leaf and a marble, plus four
 * answer buttons that each show two digits. The per-bird arrays share index i, and so do the
 * per-button arrays.
 */
using System.Linq;
using EduUtils.GameUtil;
using EduUtils.Visual;
using UnityEngine;

// CountThenShootBirds: click the result of the subtraction; the canon shoots a marble at a bird on the tree.
public static partial class Scenes
{
    /// <summary>
    /// The states are created in order 0 to 9, so a state's index equals its digit.
    /// </summary>
    static ObjectSequence CountThenShootBirdsDigit(string name, Transform parent, float x, float y) =>
        Seq(name, parent, x, y, Enumerable.Range(0, 10).Select(i => i.ToString()).ToArray());

    [Scene]
    static void CountThenShootBirds()
    {
        Cam();
        var assets = Assets();
        var game = new GameObject("CountThenShootBirds").AddComponent<CountThenShootBirds>();
        game.shootFX = Clip("shoot");
        game.goodFX = Clip("good");
        game.badFX = Clip("bad");
        game.bamfFX = Clip("bamf");
        game.goodEffectPrefab = Effect(assets, "goodEffect");
        game.poofEffectPrefab = Effect(assets, "poofEffect");
        game.lifeHUD = Lives();

        var question = new GameObject("question").transform;
        game.firstNumbers = new[] { CountThenShootBirdsDigit("first_tens", question, -7, -1), CountThenShootBirdsDigit("first_ones", question, -6.5f, -1) };
        // State 0 is plus and state 1 is minus.
        game.sign = Seq("sign", question, -5.8f, -1, "plus", "minus");
        game.secondNumber = CountThenShootBirdsDigit("second", question, -5, -1);
        Obj("equals", question, -4.3f, -1);

        game.canon = Obj("canon", null, 0, -3.5f).transform;
        int birds = 3;
        game.birdTransforms = new Transform[birds];
        game.birdAnimators = new Animator[birds];
        game.leaves = new ObjectSequence[birds];
        game.marbleSequences = new ObjectSequence[birds];
        for (int i = 0; i < birds; i++)
        {
            // The birds stand at x -3, 0 and 3, and i % 2 makes their height alternate between 1,
            // 2 and 1.
            float x = -3 + 3 * i, y = 1 + i % 2;
            var bird = Obj("bird" + (i + 1), null, x, y);
            Obj("body", bird.transform, x, y);
            // The wings sit 0.3 above the body, and the leaf below sits 0.3 under the bird.
            Obj("wings", bird.transform, x, y + 0.3f);
            game.birdTransforms[i] = bird.transform;
            game.birdAnimators[i] = bird.AddComponent<Animator>();
            game.leaves[i] = Seq("leaf" + (i + 1), null, x, y - 0.3f, "green", "yellow");
            // The marbles line up 0.7 apart at the bottom left, at x -7, -6.3 and -5.6.
            game.marbleSequences[i] = Seq("marble" + (i + 1), null, -7 + 0.7f * i, -4, "red", "blue", "white");
        }

        int answers = 4;
        game.numberButtons = new ObjectSequence[answers];
        game.resultNumbers = new MultiDimensionalSpriteArray[answers];
        for (int i = 0; i < answers; i++)
        {
            // The answer buttons sit at x 2.5, 4.1, 5.7 and 7.3.
            float x = 2.5f + 1.6f * i;
            var button = Seq("answer" + (i + 1), null, x, -4, "up", "over", "down");
            // A collider 1.4 wide on a spacing of 1.6 leaves a gap of 0.2 between buttons.
            button.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(1.4f, 1);
            game.numberButtons[i] = button;
            game.resultNumbers[i] = new MultiDimensionalSpriteArray
            {
                elements = new[] { CountThenShootBirdsDigit("tens", button.transform, x - 0.3f, -4), CountThenShootBirdsDigit("ones", button.transform, x + 0.3f, -4) }
            };
        }
    }
}
