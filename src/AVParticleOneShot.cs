/*
 * Emits a burst from every assigned Playground particle system each time the frequency reporter's
 * onChange event fires, sizing each burst by the overall value relative to the reporter's
 * maximumMagnitude.
 */
using UnityEngine;
using UnityEngine.UI;
using ParticlePlayground;
using UnityEngine.Events;

public class AVParticleOneShot : MonoBehaviour {

	public PlaygroundParticlesC[] _particles;
	public bool useBassOnset;
	public bool useMidOnset;
	public bool useHighOnset;
	private int called;

	public int maxParticleCount = 10000;

	void Start()
	{
		VisualizerFrequencyReporter.instance.onChange.AddListener(OnChange);
	}

	void OnChange(int frame)
	{
		foreach(PlaygroundParticlesC _p in _particles){
			called++;
			Debug.Log("Called : " + called);
			// The cast truncates the scaled count toward zero, so very quiet input can give a
			// burst of zero particles.
			int _particleCount = (int)(maxParticleCount * (VisualizerFrequencyReporter.instance.allValue / VisualizerFrequencyReporter.maximumMagnitude));
			_p.particleCount = _particleCount;
			Debug.Log("Particle count is : " + _particleCount);
			_p.Emit(true);
		}
	}
}
