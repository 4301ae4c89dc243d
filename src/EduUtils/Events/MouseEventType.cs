/*
 * Three mouse event kinds, DOWN, UP and CLICK; every other name is an alias of one of them.
 */
namespace EduUtils.Events
{
	public enum MouseEventType
	{
		DOWN,
		UP,
		CLICK,
		MOUSE_DOWN = DOWN,
		MouseDown = DOWN,
		ClickDown = DOWN,
		MouseUp = UP,
		StateUP = UP,
		LMBClicked = CLICK
	}
}
