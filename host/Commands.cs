// The host's commands, one a line, as a player acts on the game (see README).
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Commands
{
	public static void Run(string line)
	{
		line = line.Trim();
		if (line.Length == 0 || line.StartsWith("#"))
			return;
		Console.WriteLine("> " + line);
		string[] parts = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
		string argument = parts.Length > 1 ? parts[1] : string.Empty;
		switch (parts[0])
		{
			case "wait":
				Engine.Run(Number(argument));
				break;
			case "hold":
				Input.SetAxis(argument, Number(parts[2]));
				break;
			case "press":
				if (Enum.TryParse(argument, out KeyCode key) && key != KeyCode.None)
					Input.PressKey(key);
				else
					Input.PressButton(argument);
				Engine.Step();
				break;
			case "touch":
				Input.SetTouch(Number(argument), Number(parts[2]));
				break;
			case "untouch":
				Input.ClearTouches();
				break;
			case "click":
				Click(argument);
				break;
			case "type":
				UILabel label = Find<UILabel>(argument);
				if (label != null)
					label.text = parts.Length > 2 ? parts[2] : string.Empty;
				break;
			case "gamepad":
				Input.joystickNames = Input.joystickNames.Append(line.Substring(parts[0].Length).Trim()).ToArray();
				break;
			case "focus":
				Engine.SendFocus(argument == "on");
				break;
			case "load":
				// A level opens as the level select opens it, so that its index follows
				int index = Array.IndexOf(Levels.levelNames, argument);
				if (index >= 0)
					Levels.LoadLevel(index);
				else
					SceneManager.LoadScene(argument);
				Engine.Step();
				Engine.Step();
				break;
			case "show":
				Show();
				break;
			case "quit":
				Engine.quitRequested = true;
				break;
			default:
				Console.WriteLine("unknown command: " + parts[0]);
				break;
		}
	}

	static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

	public static T Find<T>(string name) where T : Component
	{
		return Engine.AllObjects.Where(o => o.name == name && o.activeInHierarchy).Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);
	}

	// Nothing happens unless the button's object is active and the button is enabled.
	public static void Click(string name)
	{
		UIButton button = Find<UIButton>(name);
		if (button == null || !button.isEnabled)
		{
			Console.WriteLine("no button to click: " + name);
			return;
		}
		foreach (Action action in button.onClick.ToArray())
			action();
		// As in Unity, the click is handled inside a frame
		Engine.Step();
	}

	// What a player sees: the scene, then each active panel, widget, button and drawn sprite, indented under its parents.
	public static void Show()
	{
		Console.WriteLine("Scene " + SceneManager.GetActiveScene().name);
		foreach (GameObject root in Engine.AllObjects.Where(o => o.transform.parent == null).ToArray())
			Show(root, 1);
	}

	static void Show(GameObject target, int depth)
	{
		if (!target.activeInHierarchy)
			return;
		UILabel label = target.GetComponent<UILabel>();
		UIButton button = target.GetComponent<UIButton>();
		Sprite sprite = target.GetComponent<SpriteRenderer>()?.sprite;
		bool shown = button != null || sprite != null || target.GetComponent<UIPanel>() != null || target.GetComponent<UIWidget>() != null;
		if (shown)
		{
			Console.WriteLine(new string(' ', depth * 2) + target.name
				+ (sprite != null ? " (" + sprite.name + ")" : string.Empty)
				+ (label != null ? ": \"" + label.text + "\"" : string.Empty)
				+ (button != null ? (button.isEnabled ? " [button]" : " [button, disabled]") : string.Empty));
		}
		for (int i = 0; i < target.transform.childCount; i++)
			Show(target.transform.GetChild(i).gameObject, shown ? depth + 1 : depth);
	}
}
