/*
 * Writes the bass, mid and high values, the smoothed and average magnitudes, the rigidbody speed
 * and the audio vector to a floor text every frame, one labeled value per line.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIVisReporter : MonoBehaviour 
{
	public Text _floorText;
	private string report;

	void Update()
	{
		// Reads the visualizer and locomotion singletons every frame, so both must exist while
		// this runs.
		report = string.Format ("Bass: {0}\nMid: {1}\nHigh: {2}\nSmMag: {3}\nAvgMag: {4}\nVelocity: {5}\nAudioVector: {6}",
		                         VisualizerFrequencyReporter.instance.bassValue,
		                         VisualizerFrequencyReporter.instance.midValue,
		                         VisualizerFrequencyReporter.instance.highValue,
		                         VisualizerFrequencyReporter.allSmoothedMagnitude,
		                         VisualizerFrequencyReporter.allAverageMagnitude,
		                         Locomotion.instance._rigidbody.velocity.magnitude,
		                         Locomotion.instance.audioVector
		                        );

		_floorText.text = report;
	}
}
