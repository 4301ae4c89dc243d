/*
 * Checks the shared components in the Components scene. The buttons' ObjectSequence switches to a
 * child named "hovered" under the pointer, a hover marker moves onto the hovered picture or layer,
 * and LayerOffset sets the sprite sorting. State returns the name of a button's current child.
 */
using System.Linq;
using EduUtils.Visual;
using UnityEngine;
using Xunit;

public class ComponentsTests
{
    static string State(string button) => Session.Find(button).GetComponent<ObjectSequence>().CurrentChild.name;

    [Fact]
    public void HoveredButtonsShowTheirSecondStateAndThePictureTakesTheMarker()
    {
        Play.Scene("Components", 1, s =>
        {
            Assert.Equal("normal", State("letter_A"));
            s.Exec("hover letter_A");
            Assert.Equal("hovered", State("letter_A"));
            // Hovering another button turns the first one back to "normal".
            s.Exec("hover number_1");
            Assert.Equal("normal", State("letter_A"));
            Assert.Equal("hovered", State("number_1"));
            s.Exec("hover picture");
            Assert.Equal("normal", State("number_1"));
            // The marker lands on the picture's position, within 1e-4.
            Assert.True(Vector3.Distance(Session.Find("picture").position, Session.Find("hover_marker").position) < 1e-4f);
            s.Exec("hover layer_1");
            // Hovering layer_1 puts the marker at (5, -10, 0).
            Assert.True(Vector3.Distance(new Vector3(5, -10, 0), Session.Find("hover_marker").position) < 1e-4f);
        });
    }

    [Fact]
    public void TwoLayerOffsetsOfOneTagSortAJumpApart()
    {
        Play.Scene("Components", 1, s =>
        {
            var first = Session.Find("layer_1").gameObject.GetComponentsInChildren<SpriteRenderer>().Select(r => r.sortingOrder).ToArray();
            var second = Session.Find("layer_2").gameObject.GetComponentsInChildren<SpriteRenderer>().Select(r => r.sortingOrder).ToArray();
            // Within one layer object, the first two sprites sort one order apart.
            Assert.Equal(1, first[1] - first[0]);
            int jump = Session.Find("layer_2").GetComponent<LayerOffset>().jumpPerInstance;
            // Each sorting order in layer_2 is the matching order in layer_1 plus its
            // jumpPerInstance, so 3 and 4 with a jump of 10 become 13 and 14.
            Assert.Equal(first.Select(o => o + jump), second);
        });
    }
}
