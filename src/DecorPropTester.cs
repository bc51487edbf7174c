/*
 * Moves this object along z by locomotion every frame, starting from the prop's start cap; once it
 * passes the end cap it rescales the prop and jumps back to the start cap.
 */
using UnityEngine;

public class DecorPropTester : MonoBehaviour 
{
	Transform trans;
	public DecorProp _decorProp;
	DecorProp currentDecorProp;
	public float locomotion = 10f;
	// Use this for initialization
	void Start () 
	{
		trans = gameObject.transform;

		Init ();
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		// A missing or newly assigned prop restarts the object at its start cap, and the move is
		// skipped for that frame.
		if (_decorProp == null || currentDecorProp != _decorProp)
		{
			Init();
			return;
		}
		else if( trans.position.z > _decorProp._endCap.position.z )
		{
			//recycle it
			_decorProp.RandomizeScale();
			trans.position = _decorProp._startCap.transform.position;
		}


		Vector3 newpos = trans.position;
		newpos.z += locomotion;
		trans.position = newpos;
	}

	void Init()
	{		if (_decorProp == null) return;

		trans.position = _decorProp._startCap.transform.position;

		currentDecorProp = _decorProp;
	}
}
