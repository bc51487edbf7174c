// Stand-in for Unity's services (Analytics, Crash Reporting), VRSettings and two namespaces the game
// only imports. Nothing leaves the machine: events are printed and kept for tests.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled, TooManyItems, SizeLimitReached, TooManyRequests, InvalidData, UnsupportedPlatform }

	public static class Analytics
	{
		static Analytics() { Engine.ResetStandIns += Reset; }
		public static string userId { get; private set; }
		// Every custom event sent, in order: its name and a copy of its parameters (empty when none).
		public static readonly List<(string name, Dictionary<string, object> data)> sent = new List<(string, Dictionary<string, object>)>();

		public static AnalyticsResult SetUserId(string id)
		{
			userId = id;
			Engine.Print("Analytics: user id " + id);
			return AnalyticsResult.Ok;
		}

		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData = null)
		{
			var copy = eventData == null ? new Dictionary<string, object>() : new Dictionary<string, object>(eventData);
			sent.Add((customEventName, copy));
			Engine.Print("Analytics: " + customEventName + " {" + string.Join(", ", copy.Select(kv => kv.Key + "=" + Convert.ToString(kv.Value, CultureInfo.InvariantCulture))) + "}");
			return AnalyticsResult.Ok;
		}

		public static void Reset() { sent.Clear(); userId = null; }
	}
}

namespace UnityEngine.CrashLog
{
	public static class CrashReporting
	{
		public static bool initialized { get; private set; }
		public static string appId { get; private set; }
		static CrashReporting() { Engine.ResetStandIns += () => { initialized = false; appId = null; }; }

		// Sends nothing; only remembers that it was set up.
		public static void Init(string appId, string version = "", string userId = "")
		{
			initialized = true;
			CrashReporting.appId = appId;
		}
	}
}

namespace UnityEngine.VR
{
	public static class VRSettings
	{
		public static float renderScale = 1f;
		static VRSettings() { Engine.ResetStandIns += () => renderScale = 1f; }
	}
}

namespace UnityEngine.Assertions
{
	// FPS.cs imports this namespace but uses nothing from it.
	public static class Assert { }
}

namespace UnityEngine.Rendering
{
	// FPS.cs imports this namespace but uses nothing from it.
	public enum OpaqueSortMode { Default, FrontToBack, NoDistanceSort }
}
