/*
 * Applies the stored quality level to the listed cameras and the sky sphere: each level maps to a
 * far clip distance and a uniform sphere scale set in the inspector. Start applies it once, and
 * SetQuality can be called again through the static instance after the setting changes.
 */
using UnityEngine;

public class QualityManager : MonoBehaviour 
{
	public static QualityManager instance;
	public enum qualityTypes{Low=0, Mid=1, High=2};
	public Camera[] _cameras;
	public Transform _skySphere;

	public float lowQualitySphereScale;
	public float midQualitySphereScale;
	public float highQualitySphereScale;

	public int lowQualityFarClipAmount;
	public int midQualityFarClipAmount;
	public int highQualityFarClipAmount;



	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		SetQuality ();
	}

	public void SetQuality()
	{
		foreach( Camera cam in _cameras )
		{
			// Null slots are skipped; the sky sphere is set once per camera, always with the same
			// value.
			if(cam != null )
			{
				switch( Settings.parameters.qualitySetting )
				{
				case qualityTypes.Low:
					cam.farClipPlane = lowQualityFarClipAmount;
					_skySphere.localScale = new Vector3( lowQualitySphereScale, lowQualitySphereScale, lowQualitySphereScale );
					break;
				case qualityTypes.Mid:
					cam.farClipPlane = midQualityFarClipAmount;
					_skySphere.localScale = new Vector3( midQualitySphereScale, midQualitySphereScale, midQualitySphereScale );
					break;
				case qualityTypes.High:
					cam.farClipPlane = highQualityFarClipAmount;
					_skySphere.localScale = new Vector3( highQualitySphereScale, highQualitySphereScale, highQualitySphereScale );
					break;
				}
				// DontRequireReceiver lets cameras without an UpdateStereoValues method pass
				// without an error.
				cam.SendMessage( "UpdateStereoValues", SendMessageOptions.DontRequireReceiver );
			}
		}
	}
}
