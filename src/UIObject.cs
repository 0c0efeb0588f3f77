/// <summary>
/// Anything a gamepad cursor can point at. CursorControl calls these as the gamepad counterparts of
/// the mouse events.
/// </summary>
public interface UIObject {
	void gamepadEnter(TextBoxControl textBox, int gamepadNum);
	void gamepadExit(TextBoxControl textBox, int gamepadNum);
	void gamepadOver(TextBoxControl textBox, int gamepadNum);
	void gamepadDown(TextBoxControl textBox, int gamepadNum);
	void gamepadUp(TextBoxControl textBox, int gamepadNum);
}
