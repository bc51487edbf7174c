/*
 * While a song plays, drives a Light's intensity and range from the chosen frequency strengths;
 * when it stops, both ease back to their starting values. Each frame sets the targets, then moves
 * the light a fixed fraction of the remaining gap toward them.
 */
using UnityEngine;

[RequireComponent(typeof(Light))]
public class LightIntensityTweener : MonoBehaviour {

	Light _lightRef;
	public float intensityEaseFactor = 40f;
			  float startIntensity;
	public float maxIntensity;
			  float targetIntensity;
	public float rangeEaseFactor = 40f;
	          float startRange;
	public float maxRange;
			  float targetRange;
	
	public bool useBass;	
	public bool useMid;
	public bool useHigh;
	public bool useAllSmoothedMagnitude;
	public bool useAllAverageMagnitude;
	
	float db;
	public float divideMultiplier = 1f;
	
	void Start() {
		_lightRef = gameObject.GetComponent<Light>();
		startIntensity = _lightRef.intensity;
		targetIntensity = startIntensity;
		startRange = _lightRef.range;
		targetRange = startRange;
	}
	
	void Update() {
		if(!AudioManager.isSongPlaying) {
			// When playback stops, the targets reset and the light eases back to them.
			SetTargetRange(startRange);
			SetTargetIntensity(startIntensity);
		}
		else {
			db = 0;
			if(useBass){ db += VisualizerFrequencyReporter.instance.lowStrength;}
			if(useMid){ db += VisualizerFrequencyReporter.instance.midStrength;}
			if(useHigh){ db += VisualizerFrequencyReporter.instance.highStrength;}
			if(useAllSmoothedMagnitude){ db += VisualizerFrequencyReporter.allSmoothedMagnitude / VisualizerFrequencyReporter.maximumMagnitude;}
			// divideMultiplier scales the summed strengths back toward 0–1 for the lerps below;
			// Mathf.Lerp clamps any value above 1 to the maximum.
			db = db / divideMultiplier;
			
			SetTargetIntensity(Mathf.Lerp(startIntensity, maxIntensity, db));
			
			SetTargetRange(Mathf.Lerp(startRange, maxRange, db));
		}
		// Each frame closes 1/intensityEaseFactor of the gap: at 40, a gap of 2 shrinks by 0.05,
		// so the easing speed depends on frame rate.
		_lightRef.intensity += (targetIntensity - _lightRef.intensity) / intensityEaseFactor;
		_lightRef.range += (targetRange - _lightRef.range) / rangeEaseFactor;
	}
	
	public void SetTargetIntensity(float target) {
		targetIntensity = target;
	}
	
	public void SetTargetRange(float target) {
		targetRange = target;
	}
}
