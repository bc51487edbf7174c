// Stand-in for Unity's VR Standard Assets gaze input (VRInteractiveItem, SelectionSlider, Reticle,
// VREyeRaycaster, VRInput). There is no headset: the console moves the gaze through VRGaze.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace VRStandardAssets.Utils
{
	// Where the user looks: set by the console's `gaze` and `press`, or by a test.
	public static class VRGaze
	{
		static GameObject gazed;
		static VRGaze() { Engine.ResetStandIns += () => gazed = null; }

		// The object looked at; null when none, or when it is inactive or destroyed.
		public static GameObject target
		{
			get
			{
				if (gazed == null) { gazed = null; return null; }
				return gazed.activeInHierarchy ? gazed : null;
			}
		}

		// Looks at go (null: looks away): Out to the previous target's items, Over to the new one's.
		public static void LookAt(GameObject go)
		{
			if (go == null) go = null;
			if (ReferenceEquals(go, gazed)) return;
			var previous = gazed;
			gazed = go;
			if (previous != null)
				foreach (var item in Items(previous)) if (item.IsOver) item.Out();
			if (go != null && go.activeInHierarchy)
				foreach (var item in Items(go)) if (!item.IsOver) item.Over();
		}

		// The headset button, pressed and released on the gazed item.
		public static void Press()
		{
			var go = target;
			if (go == null) return;
			foreach (var item in Items(go)) { item.Down(); item.Up(); item.Click(); }
		}

		static VRInteractiveItem[] Items(GameObject go) =>
			Array.FindAll(go.GetComponentsInChildren<VRInteractiveItem>(true), i => i.gameObject == go);

		internal static void Raise(Action handlers)
		{
			if (handlers == null) return;
			foreach (Action h in handlers.GetInvocationList())
			{
				try { h(); }
				catch (Exception e) { Engine.LogException(e); }
			}
		}
	}

	public class VRInteractiveItem : MonoBehaviour
	{
		public event Action OnOver, OnOut, OnDown, OnUp, OnClick;
		bool over;
		public bool IsOver => over;

		internal void Over() { over = true; VRGaze.Raise(OnOver); }
		internal void Out() { over = false; VRGaze.Raise(OnOut); }
		internal void Down() => VRGaze.Raise(OnDown);
		internal void Up() => VRGaze.Raise(OnUp);
		internal void Click() => VRGaze.Raise(OnClick);

		// An object that goes inactive or away leaves the gaze; back while still looked at, it is gazed again.
		void OnEnable() { if (!over && VRGaze.target == gameObject) Over(); }
		void OnDisable() { if (over) Out(); }
	}

	// A bar that fills while gazed at for m_Duration seconds (real time, so also while paused), then
	// raises OnBarFilled once; looking away empties it.
	public class SelectionSlider : MonoBehaviour
	{
		public event Action OnBarFilled;
		public float m_Duration = 2f;
		public Slider m_Slider;
		public bool m_HoverAlwaysEnabled;
		float timer;
		bool filled;

		public float progress => m_Duration > 0f ? Mathf.Clamp01(timer / m_Duration) : (filled ? 1f : 0f);

		void Update()
		{
			if (VRGaze.target != gameObject) { Empty(); return; }
			if (filled) return;
			timer += Time.unscaledDeltaTime;
			if (m_Slider != null) m_Slider.value = progress;
			if (timer >= m_Duration)
			{
				filled = true;
				VRGaze.Raise(OnBarFilled);
			}
		}

		void OnDisable() { Empty(); }

		void Empty()
		{
			if (timer == 0f && !filled) return;
			timer = 0f;
			filled = false;
			if (m_Slider != null) m_Slider.value = 0f;
		}
	}

	public class Reticle : MonoBehaviour
	{
		public Transform cameraTransform;
		public void SetCamera(Transform t) { cameraTransform = t; }
	}

	public class VREyeRaycaster : MonoBehaviour
	{
		public Transform cameraTransform;
		public void SetCamera(Transform t) { cameraTransform = t; }
	}

	// The headset's button input; the console presses through VRGaze.Press instead.
	public class VRInput : MonoBehaviour { }
}
