/*
 * Deactivates the object at Start when the running platform is in the list; an empty list keeps it
 * active.
 */
using UnityEngine;

public class DisableOnPlatform : MonoBehaviour 
{
	public RuntimePlatform[] platforms;

	void Start()
	{
		foreach( RuntimePlatform platform in platforms )
		{
			if( Application.platform == platform )
				gameObject.SetActive(false);
		}
	}
}
