/*
 * Shared GUI helpers: fixed button and text metrics, labels placed by an estimated text width,
 * icon buttons, key commands mapped to keys, and a click sound played through FlowController.
 * Width, Height and HalfWidth hold the screen size only after Setup runs, and UIDialog.DrawTitle
 * calls Setup on every draw. GUI y grows downwards, so MousePosition flips Input's y.
 */
using UnityEngine;

public enum IconTypes {
	Settings,
	World,
	Move,
	Cancel
}

public enum KeyCommand {
	Cancel,
	Map
}

public class ButtonInfo {
	public string Text;
	public IconTypes Icon;
}

// Layout and input helpers shared by the game's GUI, in GUI units (origin at the top left)
public static class GameUI {
	public enum ButtonOptions {
		None,
		Pulse
	}

	public const float ButtonWidth = 160;
	public const float ButtonHeight = 32;
	public const float ButtonSpacing = 8;
	public const float LineHeight = 20;
	public const float CharWidth = 8;

	public static float Width;
	public static float Height;
	public static float HalfWidth;

	public static ButtonInfo CancelButton = CreateButtonInfo("Cancel", IconTypes.Cancel);

	/// <summary>
	/// Indexed by KeyCommand, so Cancel is Escape and Map is M; this order must match the enum.
	/// </summary>
	private static KeyCode[] s_keys = { KeyCode.Escape, KeyCode.M };

	public static Vector2 MousePosition {
		get {
			return new Vector2(Input.mousePosition.x, Height - Input.mousePosition.y);
		}
	}

	public static void Setup() {
		Width = Screen.width;
		Height = Screen.height;
		HalfWidth = Width / 2;
	}

	public static bool GetMouseButtonUp(int button) {
		return Input.GetMouseButtonUp(button);
	}

	public static bool KeyPressed(KeyCommand key) {
		return Input.GetKeyDown(s_keys[(int)key]);
	}

	public static void Click() {
		FlowController flow = FlowController.Instance;
		// Needs FlowController.Instance and an AudioSource on its object, or the call throws.
		flow.GetComponent<AudioSource>().PlayOneShot(flow.ClickSound);
	}

	public static bool Button(float x, float y, ButtonInfo info) {
		return Button(x, y, info, ButtonOptions.None);
	}

	public static bool Button(float x, float y, ButtonInfo info, ButtonOptions options) {
		Color c = GUI.color;
		if (options == ButtonOptions.Pulse) {
			// Alpha swings between 0.5 and 1; the value |sin(4t)| repeats every π/4 s, about 0.79
			// s.
			GUI.color = new Color(c.r, c.g, c.b, 0.5f + 0.5f * Mathf.Abs(Mathf.Sin(Time.time * 4)));
		}
		bool pressed = GUI.Button(new Rect(x, y, ButtonWidth, ButtonHeight), "[" + info.Icon + "] " + info.Text);
		// Restores the caller's colour, so the pulse affects only this button.
		GUI.color = c;
		return pressed;
	}

	public static void Label(float x, float y, string text) {
		Label(x, y, text, TextAlignment.Left);
	}

	public static void Label(float x, float y, string text, TextAlignment alignment) {
		// The width is a guess of 8 units per character: a 10-character text is 80 wide, so
		// centring it at x 400 starts it at 360.
		float w = text.Length * CharWidth;
		if (alignment == TextAlignment.Right) {
			x -= w;
		} else if (alignment == TextAlignment.Center) {
			x -= w / 2;
		}
		Label(new Rect(x, y, w, LineHeight), text);
	}

	public static void Label(Rect r, string text) {
		GUI.Label(r, text);
	}

	public static void CenteredLabel(float x, float y, string text) {
		Label(x, y, text, TextAlignment.Center);
	}

	public static Rect CenterRect(float width, float height) {
		return new Rect((Width - width) / 2, (Height - height) / 2, width, height);
	}

	public static ButtonInfo CreateButtonInfo(string text, IconTypes icon) {
		return new ButtonInfo { Text = text, Icon = icon };
	}

	public static string FormatColor(string text, Color c) {
		// Each 0..1 channel is scaled by 255 and truncated, so 0.5 becomes 127, written as 7F.
		return string.Format("<color=#{0:X2}{1:X2}{2:X2}{3:X2}>{4}</color>", (int)(c.r * 255), (int)(c.g * 255), (int)(c.b * 255), (int)(c.a * 255), text);
	}
}
