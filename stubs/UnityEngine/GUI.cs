// Stands in for Unity's immediate-mode GUI (GUI, GUILayout, GUIUtility): each OnGUI pass records what it
// draws for the console's `screen`, and Button returns true for the button the console's `gui LABEL` clicked.
using System.Collections.Generic;

namespace UnityEngine
{
	public class GUI
	{
		/// <summary>The behaviour whose OnGUI is running (set by the core).</summary>
		internal static MonoBehaviour currentOwner;

		static List<string> items = new List<string>();
		static string pending;
		static bool armed;

		/// <summary>Label prefix of the button to click during the next frame's OnGUI passes (set by the console).
		/// Setting it clears lastClickMatched; a click that matched no button during a whole frame is dropped.</summary>
		internal static string pendingClick
		{
			get => pending;
			set { pending = value; armed = false; lastClickMatched = false; }
		}

		/// <summary>True once a button took the pending click.</summary>
		internal static bool lastClickMatched;

		/// <summary>Called by the core once per frame before the OnGUI passes.</summary>
		internal static void BeginPass()
		{
			items = new List<string>();
			if (armed) pending = null;   // a whole frame went by without a matching button
			armed = pending != null;
		}

		/// <summary>The items drawn in the last frame, as display lines: [gui] PATH: button "TEXT".</summary>
		internal static List<string> LastItems() => new List<string>(items);

		internal static void Record(string kind, string text)
		{
			items.Add("[gui] " + (currentOwner != null ? currentOwner.transform.Path() : "?") + ": " + kind + " \"" + (text ?? "").Replace("\n", "\\n") + "\"");
		}

		internal static bool DoButton(string text)
		{
			Record("button", text);
			// A line break in a label is typed as \n, as `screen` shows it.
			if (armed && pending != null && (text ?? "").Replace("\n", "\\n").StartsWith(pending, System.StringComparison.Ordinal))
			{
				pending = null;
				armed = false;
				lastClickMatched = true;
				return true;
			}
			return false;
		}

		public static bool Button(Rect position, string text) => DoButton(text);
	}

	public sealed class GUILayoutOption { }

	public static class GUILayout
	{
		public static bool Button(string text, params GUILayoutOption[] options) => GUI.DoButton(text);
		public static void Box(string text, params GUILayoutOption[] options) { GUI.Record("box", text); }
		public static void Label(string text, params GUILayoutOption[] options) { GUI.Record("label", text); }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void BeginVertical(string style, params GUILayoutOption[] options) { }
		public static void EndVertical() { }
	}

	public static class GUIUtility
	{
		/// <summary>Scales the GUI around a point: nothing is drawn, so nothing to record.</summary>
		public static void ScaleAroundPivot(Vector2 scale, Vector2 pivotPoint) { }
	}
}
