// Stands in for Unity's audio (AudioClip, AudioSource, AudioType) and its WWW loader for file:// addresses.
// Clips hold real decoded samples (MP3 through NLayer); sources keep time as if playing, but nothing is heard.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public enum AudioType { UNKNOWN, ACC, AIFF, IT, MOD, MPEG, OGGVORBIS, S3M, WAV, XM, XMA, VAG, AUDIOQUEUE }

	public class AudioClip : Object
	{
		float[] data = new float[0];
		int _channels, _frequency;

		public float length { get { return _frequency > 0 && _channels > 0 ? (float)samples / _frequency : 0f; } }
		public int frequency { get { return _frequency; } }
		public int channels { get { return _channels; } }
		public int samples { get { return _channels > 0 ? data.Length / _channels : 0; } }
		public bool isReadyToPlay { get { return data.Length > 0; } }

		// The interleaved samples, for the analysis.
		internal float[] Samples { get { return data; } }

		internal static AudioClip FromSamples(string name, float[] interleaved, int channels, int frequency)
		{
			AudioClip c = new AudioClip();
			c.name = name ?? "";
			c.data = interleaved ?? new float[0];
			c._channels = channels;
			c._frequency = frequency;
			return c;
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		bool playing;
		float _time;

		public bool isPlaying { get { return playing && clip != null; } }

		public float time {
			get { return _time; }
			set { _time = clip == null ? 0f : Mathf.Clamp(value, 0f, clip.length); }
		}

		public void Play()
		{
			if (clip == null || !clip.isReadyToPlay || !isActiveAndEnabled) return;
			if (_time >= clip.length) _time = 0f;
			playing = true;
		}

		public void Pause()
		{
			playing = false;
		}

		public void Stop()
		{
			playing = false;
			_time = 0f;
		}

		// Called by the engine once a frame, after LateUpdate.
		internal static void AdvanceAll(float dt)
		{
			foreach (AudioSource s in Engine.All<AudioSource>()) {
				if (!s.playing) continue;
				if (s.clip == null || !s.isActiveAndEnabled) { s.Stop(); continue; }
				float len = s.clip.length;
				s._time += dt;
				if (s._time < len) continue;
				if (s.loop && len > 0f) s._time %= len;
				else s.Stop();
			}
		}
	}

	public class WWW : IDisposable
	{
		readonly string _url;
		readonly string path;
		byte[] data;
		string _error;

		public WWW(string url)
		{
			_url = url;
			if (url != null && url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) {
				path = url.Substring(7);
				if (!File.Exists(path) && File.Exists(Uri.UnescapeDataString(path))) path = Uri.UnescapeDataString(path);
				try { data = File.ReadAllBytes(path); }
				catch (Exception) { _error = "Cannot read file: " + path; }
			} else {
				_error = "Cannot connect to destination host: " + url;
			}
		}

		public string url { get { return _url; } }
		/// <summary>
		/// isDone is fixed at true because the constructor reads the whole file at once, whereas
		/// Unity's WWW downloads in the background and isDone stays false until it finishes.
		/// </summary>
		public bool isDone { get { return true; } }
		public string error { get { return _error; } }
		public byte[] bytes { get { return data ?? new byte[0]; } }
		public string text { get { return data == null ? "" : Encoding.UTF8.GetString(data); } }

		public AudioClip GetAudioClip(bool threeD, bool stream)
		{
			return GetAudioClip(threeD, stream, AudioType.UNKNOWN);
		}

		// Decodes MP3 data; anything that does not decode gives an empty clip, as in Unity.
		public AudioClip GetAudioClip(bool threeD, bool stream, AudioType type)
		{
			string name = path == null ? "" : Path.GetFileNameWithoutExtension(path);
			// Only MP3 is decoded here, and the threeD, stream and type arguments are ignored;
			// Unity also decodes WAV and Ogg Vorbis.
			if (data != null && LooksLikeMp3(data)) {
				try {
					using (NLayer.MpegFile mp3 = new NLayer.MpegFile(new MemoryStream(data, false))) {
						float[] all = new float[1 << 16];
						int count = 0, n;
						while ((n = mp3.ReadSamples(all, count, all.Length - count)) > 0)
							if ((count += n) == all.Length) Array.Resize(ref all, all.Length * 2);
						int ch = Math.Max(1, mp3.Channels);
						Array.Resize(ref all, count - count % ch);
						if (all.Length > 0 && mp3.SampleRate > 0)
							return AudioClip.FromSamples(name, all, ch, mp3.SampleRate);
					}
				} catch (Exception) { }
			}
			return AudioClip.FromSamples(name, new float[0], 0, 0);
		}

		// An ID3v2 tag or an MPEG audio frame header (11 sync bits, layer set) at the start.
		static bool LooksLikeMp3(byte[] b)
		{
			if (b.Length >= 3 && b[0] == 'I' && b[1] == 'D' && b[2] == '3') return true;
			return b.Length >= 2 && b[0] == 0xFF && (b[1] & 0xE0) == 0xE0 && (b[1] & 0x06) != 0;
		}

		public void LoadImageIntoTexture(Texture2D tex)
		{
			if (tex != null && data != null) tex.LoadImage(data);
		}

		public void Dispose()
		{
		}
	}
}
