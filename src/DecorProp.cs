/*
 * A scenery prop whose scale, orientation and material the rail generator randomizes, and which
 * hands itself to the generator's pool once it falls far enough behind the player. A flip turns it
 * 180° about Y and swaps its start and end cap positions. isFlipped records the flip so that a
 * later call can undo it.
 */
using UnityEngine;

public class DecorProp : MonoBehaviour {

	public Transform _startCap;
	public Transform _endCap;
	public bool canBeFlipped;
	private bool isFlipped;
	Transform trans;
	
	public float scaleMin = 1f;
	public float scaleMax = 1f;
	
	public Material plainMaterial;
	public Material wireframeMaterial;
	public enum materialStyles {Plain, Wireframe};
	public materialStyles currentMaterialStyle;
	int materialStyleEnumLength;
	
	public MeshRenderer[] cachedMeshRenderers;
	
	/// <summary>
	/// How far, in world Z, the end cap may trail the player before the prop is pooled.
	/// </summary>
	float disableThreshold = 1440f;
	
	// Use this for initialization
	void Awake () {
		trans = transform;
		// The check runs once a second, starting one second after Awake, not every frame.
		InvokeRepeating("CheckDistanceBehindPlayer", 1.0f, 1.0f);
		
		cachedMeshRenderers = gameObject.GetComponentsInChildren<MeshRenderer>();
		materialStyleEnumLength = System.Enum.GetValues(typeof(materialStyles)).Length;
	}
	
	//the method that's called by the rail generator to randomize this prop's scale
	public void RandomizeScale() {
		float randomizedScale = Random.Range(scaleMin, scaleMax);
		trans.localScale = new Vector3(randomizedScale, randomizedScale, randomizedScale);
		
		#region flipping
		if(canBeFlipped) {
			// The integer overload of Random.Range excludes the maximum, so this is a 50/50 choice
			// between 0 and 1.
			if(Random.Range( 0, 2 ) == 1) {
				if(isFlipped == false) {
					Vector3 tmp = _startCap.position;
					_startCap.position = _endCap.position;
					_endCap.position = tmp;
					trans.eulerAngles = new Vector3(0,180,0);
					isFlipped = true;
				}
			}
			else {
				if(isFlipped) {
					Vector3 tmp = _startCap.position;
					_startCap.position = _endCap.position;
					_endCap.position = tmp;
					trans.eulerAngles = new Vector3(0,0,0);
					isFlipped = false;
				}
			}
		}
		#endregion
	}
	
	public void RandomizeMaterial() {
		// Picks a style index from 0 up to, but not including, the enum count (so 0 or 1), then
		// puts the matching shared material on every cached child renderer.
		currentMaterialStyle = (materialStyles)Random.Range(0, materialStyleEnumLength);
		foreach(MeshRenderer mr in cachedMeshRenderers) {
			mr.sharedMaterial = currentMaterialStyle == materialStyles.Plain ? plainMaterial : wireframeMaterial;
		}
	}
	
	//every second, check the player's position and see if this prop is
	//a certain distance behind it. If so, pool this prop for later use
	void CheckDistanceBehindPlayer() {
		if(!gameObject.activeSelf) {return;}
		if(Locomotion.instance == null) {return;}
		float playerZ = Locomotion.instance.trans.position.z;
		// For example, with the player at z 2000 and the end cap at 500, the gap of 1500 exceeds
		// 1440, so the prop is pooled.
		if(playerZ - _endCap.position.z > disableThreshold) {
			RailGenerator.instance.PoolDisabledDecor(this);
		}
	}
}
