// Stands in for the RhythmTool asset (song analysis for music games): a small working replacement that
// analyses the clip's own samples (FFT bands, onsets, tempo, beats and level changes) with NWaves.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using NWaves.Transforms;
using NWaves.Windows;

public class Onset
{
	public float strength;
	public int rank;
	public int index;

	public Onset(int index, float strength, int rank)
	{
		this.index = index;
		this.strength = strength;
		this.rank = rank;
	}

	public static implicit operator float(Onset o) { return ReferenceEquals(o, null) ? 0f : o.strength; }

	public override string ToString() { return string.Format("Onset(frame {0}, strength {1:0.###}, rank {2})", index, strength, rank); }
}

// One frequency band of a song: its magnitude per analysis frame and the onsets found in it.
public class Analysis
{
	public string name;
	public float[] magnitude;
	public float[] magnitudeSmooth;
	public float[] magnitudeAvg;
	Onset[] onsets;

	public Analysis(string name, float[] magnitude, float framesPerSecond)
	{
		this.name = name;
		this.magnitude = magnitude;
		magnitudeSmooth = RhythmTool.MovingAverage(magnitude, 2);
		magnitudeAvg = RhythmTool.MovingAverage(magnitude, Mathf.Max(1, Mathf.RoundToInt(framesPerSecond / 2f)));
		FindOnsets();
	}

	public int frameCount { get { return magnitude.Length; } }

	// A frame without an onset gives one of strength 0 and rank 0.
	public Onset GetOnset(int frame)
	{
		if (frame >= 0 && frame < onsets.Length && onsets[frame] != null) return onsets[frame];
		return new Onset(frame, 0f, 0);
	}

	// An onset is a local peak (within 3 frames) standing above the second-long average by a margin;
	// its strength is the excess over the average, its rank 5..1 by strength among the onsets within 10 frames.
	void FindOnsets()
	{
		int n = magnitude.Length;
		onsets = new Onset[n];
		float mean = 0f;
		for (int i = 0; i < n; i++) mean += magnitude[i];
		float floor = n > 0 ? 0.1f * mean / n : 0f;
		List<Onset> found = new List<Onset>();
		for (int i = 1; i < n; i++) {
			float m = magnitude[i], avg = magnitudeAvg[i];
			if (m <= avg * 1.2f + floor || m <= magnitude[i - 1]) continue;
			bool peak = true;
			for (int j = Math.Max(0, i - 3); j <= Math.Min(n - 1, i + 3) && peak; j++)
				if (magnitude[j] > m) peak = false;
			if (peak) found.Add(onsets[i] = new Onset(i, m - avg, 0));
		}
		foreach (Onset o in found) {
			int stronger = 0;
			foreach (Onset p in found)
				if (Math.Abs(p.index - o.index) <= 10 && p.strength > o.strength) stronger++;
			o.rank = Math.Max(1, 5 - stronger);
		}
	}

	public override string ToString() { return "Analysis " + name + " (" + magnitude.Length + " frames)"; }
}

[RequireComponent(typeof(AudioSource))]
public class RhythmTool : MonoBehaviour
{
	public const int frameSize = 1024;

	AudioSource source;
	int frequency;
	float bpm;
	Analysis low, mid, high, all;
	bool[] beats = new bool[0], changes = new bool[0];

	public Analysis Low { get { return low ?? (low = Empty("Low")); } }
	public Analysis Mid { get { return mid ?? (mid = Empty("Mid")); } }
	public Analysis High { get { return high ?? (high = Empty("High")); } }
	public Analysis All { get { return all ?? (all = Empty("All")); } }
	public float BPM { get { return bpm; } }
	public int TotalFrames { get { return All.magnitude.Length; } }

	public int CurrentFrame {
		get {
			if (source == null || TotalFrames == 0) return 0;
			return Mathf.Clamp((int)(source.time * frequency / frameSize), 0, TotalFrames - 1);
		}
	}

	public int IsBeat(int frame) { return frame >= 0 && frame < beats.Length && beats[frame] ? 1 : 0; }
	public bool IsChange(int frame) { return frame >= 0 && frame < changes.Length && changes[frame]; }

	void Awake()
	{
		source = GetComponent<AudioSource>();
	}

	// Gives this object's AudioSource the clip, analyses it and then sends OnReadyToPlay to this object.
	public void NewSong(AudioClip clip)
	{
		if (source == null) source = GetComponent<AudioSource>() ?? gameObject.AddComponent<AudioSource>();
		source.Stop();
		source.clip = clip;
		Analyse(clip);
		StartCoroutine(SendReady());
	}

	IEnumerator SendReady()
	{
		yield return null;
		gameObject.SendMessage("OnReadyToPlay", SendMessageOptions.DontRequireReceiver);
	}

	public void Play() { if (source != null) source.Play(); }
	public void Stop() { if (source != null) source.Stop(); }

	// Draws each band's magnitude around the current frame (Debug.DrawLine draws nothing here).
	public void DrawDebugLines()
	{
		Analysis[] bands = { Low, Mid, High, All };
		Color[] colors = { Color.red, Color.green, Color.blue, Color.white };
		int cur = CurrentFrame;
		for (int b = 0; b < bands.Length; b++) {
			float[] m = bands[b].magnitude;
			for (int i = Math.Max(0, cur - 100); i < Math.Min(m.Length - 1, cur + 100); i++)
				Debug.DrawLine(new Vector3(i - cur, m[i] + b * 10f, 0f), new Vector3(i + 1 - cur, m[i + 1] + b * 10f, 0f), colors[b]);
		}
		for (int i = Math.Max(0, cur - 100); i < Math.Min(beats.Length, cur + 100); i++)
			if (beats[i]) Debug.DrawLine(new Vector3(i - cur, -1f, 0f), new Vector3(i - cur, 0f, 0f), Color.yellow);
	}

	static Analysis Empty(string name) { return new Analysis(name, new float[0], 1f); }

	void Analyse(AudioClip clip)
	{
		float[] s = clip != null ? clip.Samples : new float[0];
		int ch = clip != null ? Math.Max(1, clip.channels) : 1;
		frequency = clip != null && clip.frequency > 0 ? clip.frequency : 44100;
		int samples = s.Length / ch, frames = (samples + frameSize - 1) / frameSize;
		float fps = frequency / (float)frameSize, binHz = fps;

		// mono mix, Hann window, magnitude spectrum; band sums scaled by 2/N
		float[] window = Window.OfType(WindowType.Hann, frameSize);
		RealFft fft = new RealFft(frameSize);
		float[] buf = new float[frameSize], spec = new float[frameSize / 2 + 1];
		float[] lo = new float[frames], mi = new float[frames], hi = new float[frames], al = new float[frames];
		for (int f = 0; f < frames; f++) {
			for (int i = 0; i < frameSize; i++) {
				int k = f * frameSize + i;
				float v = 0f;
				if (k < samples) for (int c = 0; c < ch; c++) v += s[k * ch + c];
				buf[i] = v / ch * window[i];
			}
			fft.MagnitudeSpectrum(buf, spec, false);
			for (int k = 1; k < spec.Length; k++) {
				float m = spec[k] * 2f / frameSize, hz = k * binHz;
				if (hz < 250f) lo[f] += m; else if (hz < 2000f) mi[f] += m; else hi[f] += m;
				al[f] += m;
			}
		}
		low = new Analysis("Low", lo, fps);
		mid = new Analysis("Mid", mi, fps);
		high = new Analysis("High", hi, fps);
		all = new Analysis("All", al, fps);

		float[] curve = OnsetCurve(al, lo);
		float period = FindPeriod(curve, fps);
		bpm = period > 0f ? 60f * fps / period : 0f;
		float[] weight = new float[frames];
		float meanAll = Mean(al), meanLow = Mean(lo);
		for (int f = 0; f < frames; f++)
			weight[f] = all.GetOnset(f).strength / meanAll + low.GetOnset(f).strength / meanLow;
		beats = TrackBeats(weight, period);
		changes = FindChanges(al, Mathf.Max(1, Mathf.RoundToInt(2f * fps)));
	}

	// Onset-strength curve: the rectified rise of All and of Low, each relative to its mean, lightly smoothed.
	static float[] OnsetCurve(float[] al, float[] lo)
	{
		int n = al.Length;
		float ma = Mean(al), ml = Mean(lo);
		float[] d = new float[n];
		for (int i = 1; i < n; i++)
			d[i] = Math.Max(0f, al[i] - al[i - 1]) / ma + Math.Max(0f, lo[i] - lo[i - 1]) / ml;
		float[] kernel = { 0.1f, 0.2f, 0.4f, 0.2f, 0.1f };
		float[] c = new float[n];
		for (int i = 0; i < n; i++)
			for (int j = -2; j <= 2; j++)
				if (i + j >= 0 && i + j < n) c[i] += kernel[j + 2] * d[i + j];
		return c;
	}

	// The beat period in frames: the tempo between 60 and 200 BPM whose lag and its multiples best
	// autocorrelate the onset curve (0 when nothing repeats).
	static float FindPeriod(float[] c, float fps)
	{
		int n = c.Length;
		float best = 0f, bestLag = 0f;
		for (int t = 600; t <= 2000; t++) {
			float lag = 60f * fps / (t / 10f), score = 0f;
			for (int k = 1; k <= 4; k++) score += Autocorrelation(c, lag * k) / k;
			if (score > best) { best = score; bestLag = lag; }
		}
		return bestLag;
	}

	static float Autocorrelation(float[] c, float lag)
	{
		int n = c.Length, whole = (int)lag;
		float frac = lag - whole, sum = 0f;
		for (int i = 0; i + whole + 1 < n; i++)
			sum += c[i] * (c[i + whole] * (1f - frac) + c[i + whole + 1] * frac);
		return sum / Math.Max(1, n);
	}

	static float Mean(float[] m)
	{
		double sum = 1e-9;
		foreach (float v in m) sum += v;
		return (float)(sum / Math.Max(1, m.Length));
	}

	// Beats spaced by the period and drawn to the strongest onsets (of All and Low): dynamic programming,
	// each beat scoring its onset strength less a penalty for straying from the period.
	static bool[] TrackBeats(float[] c, float period)
	{
		int n = c.Length;
		bool[] beat = new bool[n];
		if (n == 0 || period < 1f) return beat;
		float mean = 0f, sd = 0f;
		for (int i = 0; i < n; i++) mean += c[i] / n;
		for (int i = 0; i < n; i++) sd += (c[i] - mean) * (c[i] - mean) / n;
		sd = (float)Math.Sqrt(sd) + 1e-9f;
		float[] score = new float[n];
		int[] back = new int[n];
		for (int i = 0; i < n; i++) {
			float local = c[i] / sd, bestPrev = 0f;
			back[i] = -1;
			for (int j = i - (int)(2 * period); j <= i - (int)(period / 2); j++) {
				if (j < 0) continue;
				float r = (float)Math.Log((i - j) / period), v = score[j] - 100f * r * r;
				if (back[i] < 0 || v > bestPrev) { bestPrev = v; back[i] = j; }
			}
			score[i] = local + bestPrev;
		}
		int last = n - 1;
		for (int i = Math.Max(0, n - (int)Math.Ceiling(period)); i < n; i++)
			if (score[i] > score[last]) last = i;
		for (int i = last; i >= 0; i = back[i]) beat[i] = true;
		return beat;
	}

	// Frames where the level of the next stretch (window frames) differs from the previous stretch's by
	// half again or more, at the strongest such point within a window either side.
	static bool[] FindChanges(float[] al, int window)
	{
		int n = al.Length;
		bool[] change = new bool[n];
		double[] sum = new double[n + 1];
		for (int i = 0; i < n; i++) sum[i + 1] = sum[i] + al[i];
		float eps = n > 0 ? (float)(0.01 * sum[n] / n) + 1e-9f : 1f;
		float[] r = new float[n];
		for (int i = window / 2; i + window / 2 <= n; i++) {
			int a = Math.Max(0, i - window), b = Math.Min(n, i + window);
			float prev = (float)((sum[i] - sum[a]) / (i - a)), next = (float)((sum[b] - sum[i]) / (b - i));
			r[i] = Math.Abs((float)Math.Log((next + eps) / (prev + eps)));
		}
		for (int i = 0; i < n; i++) {
			if (r[i] < (float)Math.Log(1.5)) continue;
			bool top = true;
			for (int j = Math.Max(0, i - window); j <= Math.Min(n - 1, i + window) && top; j++)
				if (r[j] > r[i] || (j < i && r[j] == r[i])) top = false;
			change[i] = top;
		}
		return change;
	}

	internal static float[] MovingAverage(float[] m, int half)
	{
		int n = m.Length;
		float[] avg = new float[n];
		double[] sum = new double[n + 1];
		for (int i = 0; i < n; i++) sum[i + 1] = sum[i] + m[i];
		for (int i = 0; i < n; i++) {
			int a = Math.Max(0, i - half), b = Math.Min(n, i + half + 1);
			avg[i] = (float)((sum[b] - sum[a]) / (b - a));
		}
		return avg;
	}
}
