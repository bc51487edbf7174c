/*
 * Every 0.05 s tints this object's material: the darkest colour while no song plays, otherwise a
 * colour set by song progress that the current audio magnitude pushes to full strength.
 */
using UnityEngine;

public class AVWireframeTweener : MonoBehaviour {

	Material _materialRef;
	public Color darkestColor;
	public Color brightestColor;
	public AnimationCurve progressCurve;
	public float herp = 0.25f;
	
	void Start() {
		_materialRef = gameObject.GetComponent<MeshRenderer>().material;
		InvokeRepeating("UpdateWireFrame", 0, .05f);
	}
	
	public void UpdateWireFrame() {
		if(!AudioManager.isSongPlaying) {
			_materialRef.color = darkestColor;
		}
		else {
			float normalizedProgress = progressCurve.Evaluate(AudioManager.GetSongProgress());
			Color targetCol = Color.Lerp(darkestColor, brightestColor, normalizedProgress);
			// colCalc lies herp of the way from darkest to the target (0.25 of the way by
			// default); a magnitude of 0 leaves it at that floor, and a magnitude of 1 gives the
			// full target.
			Color colCalc = Color.Lerp(darkestColor, targetCol, herp);
			targetCol = Color.Lerp(colCalc, targetCol, VisualizerFrequencyReporter.instance.ReturnNormalizedMagnitude());
			_materialRef.color = targetCol;
		}
	}
}
