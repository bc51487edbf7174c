// Stand-in for the iTween tweening library: Hash and ValueTo (Color, float, Vector2/3), linear,
// on scaled time, with loop types none, loop and pingPong.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	object from, to;
	float time = 1f, elapsed;
	string onupdate, looptype = "none";

	// Name/value pairs: Hash("from", a, "to", b, ...).
	public static Hashtable Hash(params object[] args)
	{
		var h = new Hashtable();
		if (args.Length % 2 != 0) { Debug.LogError("iTween: Hash needs an even number of arguments"); return h; }
		for (int i = 0; i < args.Length; i += 2) h[args[i].ToString().ToLowerInvariant()] = args[i + 1];
		return h;
	}

	/// <summary>
	/// Only from, to, time, onupdate and looptype are read; iTween itself also eases the value
	/// (easeOutExpo unless an easetype is given) and honours keys such as delay and oncomplete,
	/// which this stub ignores.
	/// </summary>
	public static void ValueTo(GameObject target, Hashtable args)
	{
		var tw = target.AddComponent<iTween>();
		tw.from = args["from"];
		tw.to = args["to"];
		if (args["time"] != null) tw.time = Convert.ToSingle(args["time"]);
		tw.onupdate = args["onupdate"] as string;
		if (args["looptype"] != null) tw.looptype = args["looptype"].ToString();
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		float phase = time > 0f ? elapsed / time : float.PositiveInfinity;
		float t;
		bool done = false;
		switch (looptype.ToLowerInvariant())
		{
			case "pingpong":
				if (time <= 0f) { t = 1f; break; }
				float cycle = Mathf.Floor(phase);
				t = phase - cycle;
				if (((long)cycle & 1) == 1) t = 1f - t;
				break;
			case "loop":
				t = time > 0f ? phase - Mathf.Floor(phase) : 1f;
				break;
			default:
				t = Mathf.Min(phase, 1f);
				done = t >= 1f;
				break;
		}
		if (onupdate != null) gameObject.SendMessage(onupdate, Value(t), SendMessageOptions.DontRequireReceiver);
		if (done) Destroy(this);
	}

	object Value(float t)
	{
		switch (from)
		{
			case Color a: return Color.Lerp(a, (Color)to, t);
			case Vector3 a: return Vector3.Lerp(a, (Vector3)to, t);
			case Vector2 a: return Vector2.Lerp(a, (Vector2)to, t);
			default: return Mathf.Lerp(Convert.ToSingle(from), Convert.ToSingle(to), t);
		}
	}
}
