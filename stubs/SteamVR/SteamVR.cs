// Stand-in for the SteamVR plug-in (SteamVR_TrackedObject, SteamVR_Controller): no headset here; a test
// or driver switches each controller on or off and sets its trigger touch and velocities.
using System.Collections.Generic;
using UnityEngine;

public class SteamVR_TrackedObject : MonoBehaviour
{
	public enum EIndex { None = -1, Hmd = 0, Device1, Device2, Device3, Device4, Device5, Device6, Device7, Device8, Device9, Device10, Device11, Device12, Device13, Device14, Device15 }
	public EIndex index;
	public Transform origin;
}

public class SteamVR_Controller
{
	public static class ButtonMask
	{
		public const ulong Trigger = 1ul << 33;
	}

	static readonly Dictionary<int, Device> devices = new Dictionary<int, Device>();
	static SteamVR_Controller() { Engine.ResetStandIns += devices.Clear; }

	// For a test or driver: a controller switched on or off; SteamVR shows or hides the tracked objects that follow it.
	public static void SetConnected(int deviceIndex, bool connected)
	{
		foreach (var t in Engine.All<SteamVR_TrackedObject>()) if ((int)t.index == deviceIndex) t.gameObject.SetActive(connected);
	}

	// One device per index, kept for the whole run.
	public static Device Input(int deviceIndex)
	{
		if (!devices.TryGetValue(deviceIndex, out var d)) devices[deviceIndex] = d = new Device((uint)deviceIndex);
		return d;
	}

	public class Device
	{
		public uint index { get; }
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		ulong touched, downPending, upPending;
		readonly Dictionary<ulong, int> changeFrame = new Dictionary<ulong, int>();

		public Device(uint i) { index = i; }

		// For a test or driver: touches or releases the buttons in mask.
		public void SetTouch(ulong mask, bool touch)
		{
			if (((touched & mask) != 0) == touch) return;
			touched = touch ? touched | mask : touched & ~mask;
			if (touch) { downPending |= mask; upPending &= ~mask; } else { upPending |= mask; downPending &= ~mask; }
			changeFrame[mask] = Time.frameCount;
		}

		public bool GetTouchDown(ulong mask) => Consume(ref downPending, mask);
		public bool GetTouchUp(ulong mask) => Consume(ref upPending, mask);

		// A change is reported once, if read within the next two frames: the game reads it in
		// FixedUpdate, and at 60 fps one frame in six has no fixed step.
		bool Consume(ref ulong pending, ulong mask)
		{
			if ((pending & mask) != mask) return false;
			pending &= ~mask;
			return changeFrame.TryGetValue(mask, out int f) && Time.frameCount <= f + 2;
		}
	}
}
