// Stand-in for the Google Cardboard SDK: no headset here; keeps VR mode and counts recentres.
using UnityEngine;

public class Cardboard : MonoBehaviour
{
	public bool VRModeEnabled { get; set; }
	public int recenterCount;

	public void Recenter()
	{
		recenterCount++;
		Engine.Print("Cardboard: recentred (" + recenterCount + ")");
	}
}

public class CardboardAudioListener : MonoBehaviour { }
