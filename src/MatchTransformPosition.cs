/*
 * Copies the target's world position onto this object every frame; rotation and scale are
 * untouched, and a null target leaves it where it is.
 */
using UnityEngine;

public class MatchTransformPosition : MonoBehaviour 
{
	private Transform trans;
	public Transform transToMatch;

	void Awake () 
	{
		trans = gameObject.transform;
	}

	public void SetMatchTransform( Transform t ) { transToMatch = t; }
	
	void Update () 
	{
		if (transToMatch == null)	return;

		trans.position = transToMatch.position;
	}
}
