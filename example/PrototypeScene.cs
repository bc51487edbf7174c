using UnityEngine;

public static class PrototypeScene
{
	public static void Build()
	{
		new GameObject("GlobalManager").AddComponent<GlobalManager>();
	}
}
