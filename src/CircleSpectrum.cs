using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Takes visualizer triggers but ignores them; the planes list is never used here.
/// </summary>
public class CircleSpectrum : MonoBehaviour, IVisTriggerTarget {

	public List<Transform> _planes = new List<Transform>();
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
		
	public void OnTriggered(float current, float previous, float difference, float adjustedDifference) {}
}
