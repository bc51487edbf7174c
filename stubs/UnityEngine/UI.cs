// Stands in for UnityEngine.Events (UnityEvent, UnityAction) and the uGUI components of UnityEngine.UI
// (Text, Image, RawImage, Button, Slider, ScrollRect). Nothing is drawn; the console reads their state.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	/// <summary>Listeners in a list; Invoke calls each in order on a copy, so a listener may change the list;
	/// an exception from one is printed and the rest still run.</summary>
	public abstract class UnityEventBase { }

	public class UnityEvent : UnityEventBase
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();
		public UnityEvent() { }
		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void RemoveListener(UnityAction call) { listeners.Remove(call); }
		public void RemoveAllListeners() { listeners.Clear(); }
		internal int listenerCount => listeners.Count;
		public void Invoke()
		{
			foreach (UnityAction a in listeners.ToArray())
				try { a(); } catch (Exception e) { Engine.LogException(e); }
		}
	}

	public class UnityEvent<T0> : UnityEventBase
	{
		readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
		public UnityEvent() { }
		public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
		public void RemoveListener(UnityAction<T0> call) { listeners.Remove(call); }
		public void RemoveAllListeners() { listeners.Clear(); }
		internal int listenerCount => listeners.Count;
		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> a in listeners.ToArray())
				try { a(arg0); } catch (Exception e) { Engine.LogException(e); }
		}
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class RawImage : Graphic
	{
		public Texture texture;
	}

	public class Selectable : MonoBehaviour
	{
		public bool interactable = true;
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		/// <summary>A tap from the console: counts only on an active, enabled, interactable button.</summary>
		internal bool Click()
		{
			if (!isActiveAndEnabled || !interactable) return false;
			onClick.Invoke();
			return true;
		}
	}

	public class Slider : Selectable
	{
		float val;   // from 0 to 1, Unity's default range

		public float value { get => val; set => val = Mathf.Clamp01(value); }
		public float normalizedValue { get => val; set => this.value = value; }
	}

	public class ScrollRect : MonoBehaviour
	{
		Vector2 pos = new Vector2(0f, 1f);   // a vertical list starts at its top

		public Vector2 normalizedPosition
		{
			get => pos;
			set => pos = new Vector2(Mathf.Clamp01(value.x), Mathf.Clamp01(value.y));
		}
	}
}
