// Stand-in for the Oculus utilities (OVRManager, OVRDisplay): no headset here; counts recentres.
using UnityEngine;

public class OVRManager : MonoBehaviour
{
	public static readonly OVRDisplay display = new OVRDisplay();
	static OVRManager() { Engine.ResetStandIns += () => display.recenterCount = 0; }
}

public class OVRDisplay
{
	public int recenterCount;

	public void RecenterPose()
	{
		recenterCount++;
		Engine.Print("OVR: pose recentred (" + recenterCount + ")");
	}
}
