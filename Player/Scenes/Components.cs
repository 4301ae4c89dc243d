// Components: hover buttons with two states, a picture with a hover marker, two LayerOffset objects of one tag.
using EduUtils.Visual;
using UnityEngine;

public static partial class Scenes
{
    [Scene]
    static void Components()
    {
        Cam();
        var letter = ComponentsButton("letter_A", -4);
        letter.gameObject.AddComponent<LeterButtonController>().thisSequence = letter;
        var number = ComponentsButton("number_1", -2);
        number.gameObject.AddComponent<NumberButtonController>().thisSequence = number;
        var marker = Obj("hover_marker", null, 5, -10);
        Box("picture", null, 1, 2, 1.5f, 1.5f).AddComponent<PictureController>().hoverTransform = marker.transform;
        for (int i = 1; i <= 2; i++)
        {
            var layer = Obj("layer_" + i, null, 3 * i - 5, -2);
            Obj("stroke_" + i, layer.transform, 3 * i - 5, -2).GetComponent<SpriteRenderer>().sortingOrder = 1;
            layer.AddComponent<LayerOffset>().layerOffsetTag = "tracing";
        }
    }

    // a button that shows its second state while hovered
    static ObjectSequence ComponentsButton(string name, float x)
    {
        var seq = Seq(name, null, x, 2, "normal", "hovered");
        seq.gameObject.AddComponent<BoxCollider2D>();
        return seq;
    }
}
