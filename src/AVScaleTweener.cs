/*
 * Pulses the object's scale toward maxScale on strong bass beats and eases it back toward its
 * starting scale. OnBeat starts a pulse of 1 and tunes easing and decay from the reporter's
 * strengths, and Update shrinks the pulse each frame while moving the scale part of the way to the
 * target.
 */
using UnityEngine;

public class AVScaleTweener : MonoBehaviour {

	Transform trans;
	Vector3 startScale;
	public Vector3 maxScale;
	Vector3 targetScale;
	public bool useX, useY, useZ, useBass, useMid, useHigh, useAllSmoothedMagnitude, useAllAverageMagnitude;
	public float lowStrengthPercent;
	private float db;
	public float scaleEaseFactor = 40f;
	public float scaleEaseFactorMax = 40f;
	public float divideMultiplier = 2f;
	public float divideMultiplierMax = 3f;
	public float bassThreshold = 20f;
	
	void Start()
	{
		trans = gameObject.transform;
		startScale = trans.localScale;
		VisualizerFrequencyReporter.instance.onBeatChange.AddListener(OnBeat);
	}

	void OnBeat(bool isBeat)
	{
		if(isBeat && VisualizerFrequencyReporter.instance.bassValue > bassThreshold){
		   	db = 1;
		   	// Stronger lows shrink the easing divisor, so the scale follows faster, but never
		   	// below 6.
		   	scaleEaseFactor = Mathf.Max(scaleEaseFactorMax - VisualizerFrequencyReporter.instance.lowStrength, 6) ;
		   	if(VisualizerFrequencyReporter.instance.allStrength > 0){
		   		lowStrengthPercent = VisualizerFrequencyReporter.instance.lowStrength / VisualizerFrequencyReporter.instance.allStrength;
		   	}else{
		   		lowStrengthPercent = 0;
		   	}
		   	divideMultiplier = divideMultiplierMax - lowStrengthPercent;
		}else{
		    db = 0f;
		}
	}

	void Update()
	{
		if(Time.timeScale == 0) return;
		
		// With divideMultiplier 2, a pulse of 1 becomes 0.5, 0.25, 0.125 on successive frames.
		db = db / divideMultiplier;
		SetTargetScale(Vector3.Lerp(startScale, maxScale, db));
		trans.localScale += (targetScale - trans.localScale) / scaleEaseFactor;
	}

	public void SetTargetScale(Vector3 target)
	{
		targetScale = target;
	}
}
