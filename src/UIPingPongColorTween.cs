/*
 * Fades the text color back and forth between its starting color and _endColor without end, using
 * an iTween value tween that feeds each step into ColorUpdate.
 */
using UnityEngine;

[RequireComponent (typeof (UnityEngine.UI.Text))]
public class UIPingPongColorTween : MonoBehaviour 
{
	private Color _startColor;
	public Color _endColor;
	private UnityEngine.UI.Text _textRef;
	public float time;
	// Use this for initialization
	void Start () 
	{
		_textRef = gameObject.GetComponent<UnityEngine.UI.Text>();
		_startColor = _textRef.color;
	
		iTween.ValueTo( gameObject, iTween.Hash( "from", _startColor, "to", _endColor, "time", time, "onupdate", "ColorUpdate", "looptype", "pingPong") );

	}
	
	/// <summary>
	/// iTween finds this method by the name given as onupdate, so renaming it breaks the tween.
	/// </summary>
	void ColorUpdate( Color newColor )
	{
		_textRef.color = newColor;
	}
}
