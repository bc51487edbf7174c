// Stand-in for the player's input and display: a console that takes a user's actions as typed
// commands (tap, gaze, keys, IMGUI clicks, waiting) and prints what the screen and the 3D view show.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.UI;
using VRStandardAssets.Utils;

namespace UnityEngine
{
	public static class PlayerConsole
	{
		public const string Help = "commands: click NAME | gaze [NAME] | press | key KEYCODE | gui LABEL | enable COMPONENT | wait SECONDS | screen | inspect NAME | quit";

		/// <summary>Reads commands until quit or the end of input, which quits as the OS would.</summary>
		public static void Run(TextReader input)
		{
			string line;
			while (!Engine.quitRequested && (line = input.ReadLine()) != null)
				Execute(line);
			if (!Engine.quitRequested) Application.Quit();
		}

		public static void Execute(string line)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) return;
			Engine.Print("> " + line);
			int space = line.IndexOf(' ');
			string command = space < 0 ? line : line.Substring(0, space);
			string arg = space < 0 ? "" : line.Substring(space + 1).Trim();
			switch (command)
			{
				case "click":
					Engine.RunStarts();   // a tap reaches the UI after the Starts of panels shown the frame before, as in Unity
					var button = Find(arg)?.GetComponent<Button>();
					if (button == null) Engine.Print("(no active button " + arg + ")");
					else if (!button.Click()) Engine.Print("(" + arg + " is not interactable)");
					Engine.Frame();
					break;
				case "gaze":
					GameObject target = null;
					if (arg.Length > 0)
					{
						target = Find(arg, go => go.GetComponent<SelectionSlider>() != null || go.GetComponent<VRInteractiveItem>() != null);
						if (target == null) { Engine.Print("(no gaze target " + arg + ")"); return; }
					}
					VRGaze.LookAt(target);
					Engine.Frame();
					break;
				case "press":
					Engine.RunStarts();   // like a tap, the headset button reaches what the last frame showed after its Starts
					VRGaze.Press();
					Engine.Frame();
					break;
				case "key":
					KeyCode key;
					if (!Enum.TryParse(arg, true, out key)) { Engine.Print("(unknown key " + arg + ")"); return; }
					Input.Press(key);
					Engine.Frame();
					break;
				case "gui":
					GUI.pendingClick = arg;
					Engine.Frame();
					if (!GUI.lastClickMatched) Engine.Print("(no IMGUI button " + arg + ")");
					GUI.pendingClick = null;
					break;
				case "enable":
					var behaviour = Engine.All<Behaviour>().FirstOrDefault(b => b.GetType().Name == arg && !b.enabled);
					if (behaviour == null) Engine.Print("(no disabled component " + arg + ")");
					else behaviour.enabled = true;
					Engine.Frame();
					break;
				case "wait":
					float seconds;
					if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) { Engine.Print("(wait needs seconds)"); return; }
					float end = Time.unscaledTime + seconds - 0.0001f;
					while (Time.unscaledTime < end && !Engine.quitRequested) Engine.Frame();
					break;
				case "screen":
					Screen();
					break;
				case "inspect":
					var go2 = Find(arg);
					if (go2 == null) Engine.Print("(no active object " + arg + ")");
					else Inspect(go2);
					break;
				case "quit":
					Application.Quit();
					break;
				default:
					Engine.Print(Help);
					break;
			}
		}

		/// <summary>An active object whose name, or the end of whose path, is NAME.</summary>
		public static GameObject Find(string name, Func<GameObject, bool> where = null)
		{
			foreach (var go in Engine.SceneObjects())
			{
				if (!go.activeInHierarchy || (where != null && !where(go))) continue;
				string path = go.transform.Path();
				if (go.name == name || path == name || path.EndsWith("/" + name)) return go;
			}
			return null;
		}

		static void Screen()
		{
			Engine.Print("--- screen ---");
			foreach (var go in Engine.SceneObjects())
				if (go.transform.parent == null) Show(go);
			foreach (var item in GUI.LastItems()) Engine.Print(item);
			Engine.Print("---");
		}

		static void Show(GameObject go)
		{
			if (!go.activeInHierarchy) return;
			string path = go.transform.Path();
			var button = go.GetComponent<Button>();
			if (button != null && button.enabled)
			{
				var labels = go.GetComponentsInChildren<Text>().Where(t => t.enabled && !string.IsNullOrEmpty(t.text)).Select(t => t.text.Replace("\n", " | "));
				Engine.Print("[button" + (button.interactable ? "" : ", not interactable") + "] " + path + " \"" + string.Join(" / ", labels) + "\"");
			}
			var text = go.GetComponent<Text>();
			if (text != null && text.enabled && !string.IsNullOrEmpty(text.text) && !UnderButton(go))
				Engine.Print("[text] " + path + ": \"" + text.text.Replace("\n", " | ") + "\"");
			var image = go.GetComponent<Image>();
			if (image != null && image.enabled && image.sprite != null)
				Engine.Print("[sprite] " + path + ": " + image.sprite.texture.width + "x" + image.sprite.texture.height);
			if (go.GetComponent<SelectionSlider>() != null || go.GetComponent<VRInteractiveItem>() != null)
				Engine.Print("[gaze] " + path + (VRGaze.target == go ? " (gazed at)" : ""));
			foreach (Transform child in go.transform) Show(child.gameObject);
		}

		static bool UnderButton(GameObject go)
		{
			for (var t = go.transform; t != null; t = t.parent)
			{
				var b = t.GetComponent<Button>();
				if (b != null && b.enabled) return true;
			}
			return false;
		}

		static readonly string[] skipped = { "material", "materials", "mesh", "gameObject", "transform", "name", "tag", "isActiveAndEnabled", "enabled" };

		static void Inspect(GameObject go)
		{
			var t = go.transform;
			Engine.Print(t.Path() + (go.activeSelf ? "" : " (inactive)"));
			Engine.Print("  position " + t.position + " localPosition " + t.localPosition + " eulerAngles " + t.eulerAngles + " localScale " + t.localScale);
			foreach (var c in go.GetComponents<Component>())
			{
				if (c is Transform) continue;
				var parts = new List<string>();
				bool engineType = c.GetType().Assembly == typeof(Engine).Assembly;
				for (Type type = c.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
				{
					var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly;
					foreach (var f in type.GetFields(flags)) parts.Add(f.Name + "=" + Format(f.GetValue(c)));
					if (!engineType) continue;
					foreach (var p in type.GetProperties(flags))
					{
						if (!p.CanRead || p.GetIndexParameters().Length > 0 || skipped.Contains(p.Name)) continue;
						try { parts.Add(p.Name + "=" + Format(p.GetValue(c))); } catch { }
					}
				}
				string state = c is Behaviour b && !b.enabled ? " (disabled)" : "";
				Engine.Print("  " + c.GetType().Name + state + (parts.Count > 0 ? ": " + string.Join(", ", parts) : ""));
			}
		}

		static string Format(object v)
		{
			if (v == null) return "null";
			if (v is Object o) return o ? (o is Material m ? m.name + " " + m.color : o.name) : "null";
			if (v is string s) return "\"" + s.Replace("\n", " | ") + "\"";
			if (v is float f) return f.ToString("0.###", CultureInfo.InvariantCulture);
			if (v is IEnumerable e && !(v is string))
			{
				var items = e.Cast<object>().ToList();
				return "[" + string.Join(", ", items.Take(8).Select(Format)) + (items.Count > 8 ? ", … (" + items.Count + ")" : "") + "]";
			}
			if (v is Delegate) return "(listeners)";
			return Convert.ToString(v, CultureInfo.InvariantCulture);
		}
	}
}
