/*
 * Builds the WaterTheFlowers scene as one WaterTheFlowers component with its clips, effect and
 * lives. Three flowers each carry a six-digit sum display, plus and equals signs, and a spot where
 * a can flies to. Three cans each carry a two-digit number and a hidden water object. Every array
 * index ties a flower's parts or a can's parts together, so a flower i or can i must be handled
 * across all its arrays at once.
 */
using System.Linq;
using EduUtils.GameUtil;
using EduUtils.Visual;
using UnityEngine;

// WaterTheFlowers: click the can with the missing number of the flower's sum; it flies over and waters the flower.
public static partial class Scenes
{
    /// <summary>
    /// The six names give tens and ones for the first number, the second number and the sum. Their
    /// order fixes the element indices.
    /// </summary>
    static readonly string[] WaterTheFlowersDigitNames = { "first_tens", "first_ones", "second_tens", "second_ones", "sum_tens", "sum_ones" };

    static ObjectSequence WaterTheFlowersDigit(string name, Transform parent, float x, float y) =>
        Seq(name, parent, x, y, Enumerable.Range(0, 10).Select(i => i.ToString()).ToArray());

    [Scene]
    static void WaterTheFlowers()
    {
        Cam();
        var assets = Assets();
        var game = new GameObject("WaterTheFlowers").AddComponent<WaterTheFlowers>();
        game.goodFX = Clip("good");
        game.badFX = Clip("bad");
        game.waterFX = Clip("water");
        game.goodEffectPrefab = Effect(assets, "goodEffect");
        game.lifeHUD = Lives();

        int flowers = 3;
        game.flowerAnimators = new Animator[flowers];
        game.flowerNumbers = new MultiDimensionalSpriteArray[flowers];
        game.plusSigns = new GameObject[flowers];
        game.equalSigns = new GameObject[flowers];
        game.waterCanFlyPositions = new Transform[flowers];
        for (int i = 0; i < flowers; i++)
        {
            // Flowers sit at x -5, 0 and 5.
            float x = -5 + 5 * i;
            var flower = Obj("flower" + (i + 1), null, x, 0);
            game.flowerAnimators[i] = flower.AddComponent<Animator>();
            game.flowerNumbers[i] = new MultiDimensionalSpriteArray
            {
                elements = WaterTheFlowersDigitNames.Select((n, j) => WaterTheFlowersDigit(n, flower.transform, x - 2 + 0.5f * j + j / 2 * 0.3f, 3)).ToArray()
            };
            // The plus at x - 1.1 falls between the first number's ones (-1.5) and the second's
            // tens (-0.7).
            game.plusSigns[i] = Obj("plus", flower.transform, x - 1.1f, 3);
            // The equals at x + 0.3 falls between the second number (-0.2) and the sum (0.6).
            game.equalSigns[i] = Obj("equals", flower.transform, x + 0.3f, 3);
            game.waterCanFlyPositions[i] = new GameObject("spot" + (i + 1)).transform;
            // The fly spot is up and to the left of the flower, at (x - 1.5, 1.5).
            game.waterCanFlyPositions[i].position = new Vector3(x - 1.5f, 1.5f, 0);
        }

        int cans = 3;
        game.cans = new GameObject[cans];
        game.canWaterEffects = new GameObject[cans];
        game.canNumbers = new MultiDimensionalSpriteArray[cans];
        for (int i = 0; i < cans; i++)
        {
            // Cans sit at x -4, 0 and 4 along y -3.5.
            float x = -4 + 4 * i;
            var can = Box("can" + (i + 1), null, x, -3.5f, 1.6f, 1.6f);
            game.cans[i] = can;
            game.canNumbers[i] = new MultiDimensionalSpriteArray
            {
                elements = new[] { WaterTheFlowersDigit("tens", can.transform, x - 0.3f, -3.5f), WaterTheFlowersDigit("ones", can.transform, x + 0.3f, -3.5f) }
            };
            // The water object sits right of and below the can, and starts hidden.
            game.canWaterEffects[i] = Obj("water", can.transform, x + 0.9f, -4);
            game.canWaterEffects[i].SetActive(false);
        }
    }
}
