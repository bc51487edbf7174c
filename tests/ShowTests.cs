/*
 * Plays songs end to end through the booted game. Each test builds a Music library of tagged
 * copies of the test song, browses from first launch to the song list, and picks a song. It then
 * drives the show with simulated waits, clicks and keys. The State and Source helpers read the UI
 * state and the audio source from their singletons, while WaitFor polls a condition and gathers
 * the log. Assertions then check log text, what is shown on screen, analytics, player prefs and
 * values sampled during the show.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ParticlePlayground;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using Xunit;

public class ShowTests
{
	/// <summary>Boots and goes, as a new user does, through the first-launch screens and the title to the song list.</summary>
	static Game Browse(bool hover = false)
	{
		var game = new Game();
		if (hover) game.Run("gaze _hoverSettingsButton", "wait 2.1", "gaze");
		else game.Run("click _buttonPressSettingsButton");
		game.Run("click _closeButton", "click _startButton", "wait 1");
		return game;
	}

	/// <summary>Waits a step at a time until the condition holds (at most 20 s), calling each after every step.</summary>
	static string WaitFor(Game game, Func<bool> done, Action each = null, float step = 0.1f)
	{
		string log = "";
		// FormattableString.Invariant keeps a decimal point in the command, such as "wait 0.1",
		// whatever the culture. The callback runs after each wait, so samples are taken once per
		// step.
		for (float t = 0f; t < 20f && !done(); t += step) { log += game.Run(FormattableString.Invariant($"wait {step}")); each?.Invoke(); }
		Assert.True(done());
		return log;
	}

	static UIManager.UIStates State => UIManager.instance.currentUIState;
	static AudioSource Source => AudioManager.instance._audioSource;

	/// <summary>
	/// Clicks a song button and blocks until the UI reaches the Show state.
	/// </summary>
	static void Play(Game game, string button)
	{
		game.Run("click " + button);
		WaitFor(game, () => State == UIManager.UIStates.Show);
	}

	[Fact]
	public void ChoosingASong_FadesLoadsAnalysesBuildsTheRailCountsDownAndStartsTheShow()
	{
		using (var music = new Music())
		{
			music.Add("a.mp3", "Artist", "Album", "Beat");
			using (var game = Browse())
			{
				// Moving the start point to z 50 makes the first spawned decor's position
				// checkable later.
				RailGenerator.instance._startPoint.position = new Vector3(0f, 0f, 50f);
				game.Run("click MediaButton_0");
				// Right after the click, the fade is running, the loading text is up and the song
				// list is hidden.
				Assert.True(UITransitionManager.isAnimating);
				Assert.True(game.Shows("_loadingSongText"));
				Assert.False(game.Shows("MediaButton_0"));

				var counts = new List<string>();
				// A countdown text is stored only when it differs from the last one stored, so
				// repeated frames collapse into the sequence 3, 2, 1, 0.
				string log = WaitFor(game, () => State == UIManager.UIStates.Show, () =>
				{
					var count = game.Find<Text>("_countText");
					if (count != null && counts.LastOrDefault() != count.text) counts.Add(count.text);
				});
				Assert.Contains("Loading Artist - Beat", log);
				Assert.Contains("Rhythm Tool is finished", log);
				Assert.Contains("Loading Complete. Starting Show", log);
				Assert.Equal(new[] { "3", "2", "1", "0" }, counts);
				Assert.False(game.Shows("_loadingSongText"));
				Assert.Equal(50f, RailGenerator.instance._allSpawnedDecors[0].transform.position.z);
				Assert.True(game.Shows("_floorText"));
				Assert.True(Source.isPlaying);
				Assert.Equal("a", Source.clip.name);
				// The stored play count rises to one once a show starts.
				Assert.Equal(1, ZPlayerPrefs.GetInt("totalPlayCount"));
			}
		}
	}

	[Fact]
	public void TheShow_ValuesAndEventsDriveTheVisualizer_MotionAndTheRail()
	{
		using (var music = new Music())
		{
			music.Add("a.mp3", "Artist", "Album", "Beat");
			using (var game = Browse())
			{
				Play(game, "MediaButton_0");
				var scale = GameObject.Find("ScaleObject").transform;
				var light = game.Find<Light>("PulseLight");
				var vignette = game.Find<RawImage>("Vignette");
				var wire = game.Find<MeshRenderer>("WireframeObject").material;
				var burst = game.Find<PlaygroundParticlesC>("Burst");
				var floor = game.Find<Text>("_floorText");
				var rail = RailGenerator.instance;
				float maxScale = 0f, maxLight = 0f, maxAlpha = 0f, maxZ = 0f;
				var tiers = new List<Locomotion.particleSpeedTypes>();
				var colors = new HashSet<Color>();
				var floorTexts = new HashSet<string>();
				var pooled = new HashSet<DecorProp>();
				bool reused = false, materialsChecked = false;
				// Sampling every 1/60 s until the state leaves Show or the audio stops. Each
				// sample raises the maxima and gathers colours, floor texts and pooled decors.
				WaitFor(game, () => State != UIManager.UIStates.Show || !Source.isPlaying, () =>
				{
					maxScale = Mathf.Max(maxScale, scale.localScale.x);
					maxLight = Mathf.Max(maxLight, light.intensity);
					maxAlpha = Mathf.Max(maxAlpha, vignette.color.a);
					maxZ = Mathf.Max(maxZ, Locomotion.instance.trans.position.z);
					// A tier is appended only when it changes, so the list records the order of
					// speed changes.
					if (tiers.LastOrDefault() != Locomotion.instance.particleSpeed) tiers.Add(Locomotion.instance.particleSpeed);
					colors.Add(wire.color);
					floorTexts.Add(floor.text);
					pooled.UnionWith(rail._pooledDecors);
					// Becomes true once any decor ever seen in the pool is active again, which
					// shows it was reused.
					reused |= pooled.Any(d => d.gameObject.activeSelf);
					// Runs once, after more than 20 decors exist. Exactly two material styles must
					// appear, and every renderer must use the plain or the wireframe material that
					// matches its decor's style.
					if (!materialsChecked && rail._allSpawnedDecors.Count > 20)
					{
						var styles = rail._allSpawnedDecors.Select(d => d.currentMaterialStyle).Distinct().ToList();
						Assert.Equal(2, styles.Count);
						foreach (var d in rail._allSpawnedDecors)
							Assert.All(d.cachedMeshRenderers, r => Assert.Same(d.currentMaterialStyle == DecorProp.materialStyles.Plain ? d.plainMaterial : d.wireframeMaterial, r.sharedMaterial));
						materialsChecked = true;
					}
				}, 1f / 60);

				Assert.True(maxScale > 1.1f);
				Assert.True(maxLight > 1.5f);
				Assert.True(maxAlpha > 0.1f);
				Assert.True(colors.Count > 10);
				Assert.True(floorTexts.Count > 10 && floorTexts.All(t => t.StartsWith("Bass: ")));
				Assert.True(burst.emitCount >= 1 && burst.particleCount > 0);
				// Speed must step up from low to medium to high, with no other changes.
				Assert.Equal(new[] { Locomotion.particleSpeedTypes.low, Locomotion.particleSpeedTypes.medium, Locomotion.particleSpeedTypes.high }, tiers);
				Assert.True(maxZ > 1440f);
				Assert.True(materialsChecked);
				Assert.NotEmpty(pooled);
				Assert.True(reused);
			}
		}
	}

	[Fact]
	public void Pause_ByKeyOrButton_StopsTimeAndSound_ResumeRecenterSelectNewSongQuit()
	{
		using (var music = new Music())
		{
			music.Add("a.mp3", "Artist", "Album", "One");
			using (var game = Browse(hover: true))
			{
				Play(game, "MediaButton_0");
				game.Run("wait 1", "click _pauseButton");
				Assert.Equal(UIManager.UIStates.Pause, State);
				Assert.Equal(0f, Time.timeScale);
				Assert.False(Source.isPlaying);
				Assert.Equal("Artist - One", game.Find<Text>("_textCurrentTrack").text);
				// While paused with timeScale 0, the audio time must not move during a two-second
				// wait.
				float paused = Source.time;
				// The slider shows the fraction played, within 0.01; for example, 1 s into a 6 s
				// clip gives about 0.167.
				Assert.InRange(game.Find<Slider>("_trackProgressSlider").value, paused / Source.clip.length - 0.01f, paused / Source.clip.length + 0.01f);
				game.Run("wait 2");
				Assert.Equal(paused, Source.time);

				// Escape resumes from the paused position, within 0.02 s, and time runs again.
				game.Run("key Escape");
				Assert.Equal(UIManager.UIStates.Show, State);
				Assert.True(Source.isPlaying);
				Assert.InRange(Source.time, paused, paused + 0.02f);
				Assert.Equal(1f, Time.timeScale);

				// Space pauses too, and the _resume button resumes.
				game.Run("key Space");
				Assert.Equal(UIManager.UIStates.Pause, State);
				game.Run("click _resume");
				Assert.True(Source.isPlaying);

				// The recenter is counted exactly once by 1.6 s after its click.
				game.Run("key A", "click _recenter", "wait 1.6");
				Assert.Equal(1, game.Find<Cardboard>("CardboardCameraRig").recenterCount);
				// Choosing a new song returns to the list, stops the audio and restores the time
				// scale; quitting to the title does the same below.
				game.Run("click _selectNewSong");
				Assert.True(game.Shows("MediaButton_0"));
				Assert.False(Source.isPlaying);
				Assert.Equal(1f, Time.timeScale);

				Play(game, "MediaButton_0");
				game.Run("key B", "click _quitToTitle");
				Assert.True(game.Shows("_startButton"));
				Assert.False(Source.isPlaying);
				Assert.Equal(1f, Time.timeScale);
			}
		}
	}

	[Fact]
	public void SongEnd_FadesToRating_ContinueNeedsBothRatingsAndRecordsThem_DemoModeGoesToTheTitle()
	{
		using (var music = new Music())
		{
			music.Add("a.mp3", "Artist", "Album", "Beat");
			using (var game = Browse())
			{
				Play(game, "MediaButton_0");
				// By 6.5 s into the show the end-of-song fade is running.
				game.Run("wait 6.5");
				Assert.True(UITransitionManager.isAnimating);
				WaitFor(game, () => State == UIManager.UIStates.PostShow);
				Assert.Equal("Artist - Beat", game.Find<Text>("_songName").text);
				var next = game.Find<Button>("_continueButton");
				// Continue stays disabled until both the song stars and the general stars are set.
				Assert.False(next.interactable);
				game.Run("click _songStars/Star4");
				Assert.False(next.interactable);
				game.Run("click _generalStars/Star5");
				Assert.True(next.interactable);
				game.Run("click _continueButton");
				// Single demands exactly one rating event. Its values are the clicked star
				// numbers, 4 and 5.
				var rating = Analytics.sent.Single(e => e.name == "Song Rating").data;
				Assert.Equal(4, rating["song rating"]);
				Assert.Equal(5, rating["general rating"]);
				Assert.True(game.Shows("_startButton"));

				// With Demo Mode turned on from the debug menu, a finished show returns to the
				// title instead of the rating screen.
				game.Run("enable DebugMenu", "gui [+]", "gui Misc", "gui Demo Mode", "click _startButton", "wait 1");
				Play(game, "MediaButton_0");
				WaitFor(game, () => State != UIManager.UIStates.Show);
				Assert.Equal(UIManager.UIStates.Titlescreen, State);
			}
		}
	}

	[Fact]
	public void SkipToNextSong_LoadsTheSongAfterTheCurrentOne_NothingAfterTheLast()
	{
		using (var music = new Music())
		{
			music.Add("a.mp3", "Artist A", "Album", "One");
			music.Add("b.mp3", "Artist B", "Album", "Two");
			using (var game = Browse())
			{
				Play(game, "MediaButton_0");
				// Space pauses; skipping then loads the next file in the library, b.mp3, titled
				// Two.
				game.Run("key Space", "click _skipToNextSong");
				Assert.True(game.Shows("_loadingSongText"));
				WaitFor(game, () => State == UIManager.UIStates.Show);
				Assert.Equal("Two", AudioManager.currentSong.name);

				// Skipping from the last song loads nothing and falls back to the song list.
				string log = game.Run("key Space", "click _skipToNextSong", "wait 3");
				Assert.DoesNotContain("Loading", log);
				Assert.Equal(UIManager.UIStates.SongSelect, State);
				Assert.True(game.Shows("MediaButton_1"));
			}
		}
	}

	[Fact]
	public void BeatEventsArriveAtTheSongsTempo_AndAChangeWhereTheSongGetsLouder()
	{
		using (var music = new Music())
		{
			music.Add("a.mp3", "Artist", "Album", "Beat");
			using (var game = Browse())
			{
				Play(game, "MediaButton_0");
				var beats = new List<float>();
				var changes = new List<float>();
				// The listeners record the audio time at each beat onset (on is true) and at each
				// change event.
				VisualizerFrequencyReporter.instance.onBeatChange.AddListener(on => { if (on) beats.Add(Source.time); });
				VisualizerFrequencyReporter.instance.onChange.AddListener(frame => changes.Add(Source.time));
				game.Run("wait 5.9");

				// Near 120 BPM beats fall about 0.5 s apart, so 5.9 s holds 10 to 12 of them. The
				// single change lands near the 3 s mark.
				Assert.InRange(AudioManager.instance._rhythmTool.BPM, 118f, 122f);
				Assert.InRange(beats.Count, 10, 12);
				for (int i = 1; i < beats.Count; i++) Assert.InRange(beats[i] - beats[i - 1], 0.45f, 0.55f);
				Assert.InRange(Locomotion.instance.audioVector, 0.45f, 0.55f);
				Assert.InRange(changes.Single(), 2.8f, 3.2f);
			}
		}
	}

	[Fact]
	public void APausedShowDoesNotEnd_ItEndsWhenTheRestHasPlayed()
	{
		using (var music = new Music())
		{
			music.Add("a.mp3", "Artist", "Album", "Beat");
			using (var game = Browse())
			{
				Play(game, "MediaButton_0");
				// The show is paused at 3 s and left for 10 s, longer than the rest of the song,
				// yet it must not end.
				game.Run("wait 3", "key Space", "wait 10");
				Assert.Equal(UIManager.UIStates.Pause, State);
				// After resuming, the show is still running at 2.5 s but has ended at 4.5 s.
				game.Run("click _resume", "wait 2.5");
				Assert.Equal(UIManager.UIStates.Show, State);
				game.Run("wait 2");
				Assert.Equal(UIManager.UIStates.PostShow, State);
			}
		}
	}

	[Fact]
	public void ASongThatCannotBeDecodedOrRead_LeavesTheLoadingScreenUpWithoutACrash()
	{
		using (var music = new Music())
		{
			string path = music.Add("a.mp3", "Artist", "Album", "Beat");
			using (var game = Browse())
			{
				// Replaced with 4096 zero bytes that do not decode as audio. Analysis still
				// finishes, but the show never starts and nothing throws.
				File.WriteAllBytes(path, new byte[4096]);
				string log = game.Run("click MediaButton_0", "wait 10");
				Assert.Contains("Rhythm Tool is finished", log);
				Assert.DoesNotContain("Exception", log);
				Assert.DoesNotContain("Starting Show", log);
				Assert.True(game.Shows("_loadingSongText"));
				Assert.False(Source.clip.isReadyToPlay);
			}
			path = music.Add("b.mp3", "Artist", "Album", "Beat");
			using (var game = Browse())
			{
				game.Run("click MediaButton_0");
				File.Delete(path);   // gone while the screen fades
				string log = game.Run("wait 10");
				// The failed read is logged, and the analysis is never fed.
				Assert.Contains("WWW download had an error", log);
				Assert.DoesNotContain("Feeding Rhythm Tool", log);
				Assert.DoesNotContain("Nom Nom", log);
				Assert.True(game.Shows("_loadingSongText"));
			}
		}
	}

	[Fact]
	public void AtTenFramesASecond_EveryRhythmFrameIsReportedOnce_AndTheSongsOwnPeakNormalizes()
	{
		using (var music = new Music())
		{
			music.Add("a.mp3", "Artist", "Album", "Beat");
			using (var game = Browse())
			{
				VisualizerFrequencyReporter.maximumMagnitude = 100f;   // left by a louder song
				// At 10 frames a second each rendered frame spans several analysis frames. Beats
				// must still be counted once each, 10 to 12 in 5.9 s.
				Application.targetFrameRate = 10;
				Play(game, "MediaButton_0");
				var magnitudes = VisualizerFrequencyReporter.rtAll.magnitude;
				// The stale 100 has been replaced by the largest magnitude of this song, leaving
				// out its last frame.
				Assert.Equal(magnitudes.Take(magnitudes.Length - 1).Max(), VisualizerFrequencyReporter.maximumMagnitude);
				int beats = 0;
				var changes = new List<int>();
				VisualizerFrequencyReporter.instance.onBeatChange.AddListener(on => { if (on) beats++; });
				VisualizerFrequencyReporter.instance.onChange.AddListener(changes.Add);
				game.Run("wait 5.9");
				Assert.InRange(beats, 10, 12);
				// Exactly one change event arrives, as at the full frame rate.
				Assert.Single(changes);
			}
		}
	}
}
