using UnityEngine;

/// <summary>
/// Rotates by rotateOffset each frame, so speed depends on frame rate.
/// </summary>
public class ConstantRotate : MonoBehaviour 
{
	private Transform trans;
	public Vector3 rotateOffset;
	// Use this for initialization
	void Awake () 
	{
		trans = transform;
	}
	
	// Update is called once per frame
	void Update () 
	{
	
		trans.Rotate (rotateOffset);
	}
}
