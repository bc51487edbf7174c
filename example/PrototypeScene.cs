// The main scene ("Prototype"), made in code as Unity's scene file would make it: the objects, the
// scripts on them, their wiring and the inspector values the scripts leave to the scene.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using ParticlePlayground;
using VRStandardAssets.Utils;

/// <summary>
/// Build is the scene's entry point; inside it, each Fill call comes after that object's fields are
/// set by hand, because Fill only fills fields that are still null or empty and so keeps those
/// values.
/// </summary>
public static class PrototypeScene
{
	public static void Build()
	{
		var global = Obj("GlobalManager").AddComponent<GlobalManager>();
		Obj("Settings").AddComponent<Settings>();
		Obj("RecordAnalytics").AddComponent<RecordAnalytics>();
		Obj("IAPManager").AddComponent<IAPManager>();
		Obj("BackButtonListener").AddComponent<BackButtonListener>();
		var manager = Obj("Manager").AddComponent<Manager>();
		var audioManager = Obj("AudioManager").AddComponent<AudioManager>();

		// The one object whose AudioSource the AudioManager, Locomotion and RailGenerator share.
		var rhythmObject = Obj("RhythmTool");
		// The AudioSource is added before RhythmTool so that RhythmTool's Awake finds this same
		// source through GetComponent, and the source assigned to AudioManager, Locomotion and
		// RailGenerator is the one RhythmTool plays.
		var music = rhythmObject.AddComponent<AudioSource>();
		var rhythmTool = rhythmObject.AddComponent<RhythmTool>();
		// RhythmTool.NewSong sends OnReadyToPlay by SendMessage to its own game object one frame
		// after analysing, so only a component on this same object receives that message.
		rhythmObject.AddComponent<NotifyWhenRhythmToolIsReady>()._notify = audioManager.gameObject;
		audioManager._audioSource = music;
		audioManager._rhythmTool = rhythmTool;
		manager._audioManager = audioManager;
		manager._cameraRoot = Obj("CameraRoot").transform;
		// _audioManager and _cameraRoot are already set here, so Fill creates child placeholders
		// only for Manager's other empty public fields.
		Fill(manager);

		Obj("VisualizerFrequencyReporter").AddComponent<VisualizerFrequencyReporter>()._rhythmTool = rhythmTool;

		var transition = Obj("UITransitionManager").AddComponent<UITransitionManager>();
		// Fill has to run first: it creates the _transitionAnimator object whose controller is set
		// two lines below.
		Fill(transition);
		var clips = new RuntimeAnimatorController();
		// Each clip has only a name and a length; for example, DissolveFadeIn is set to 1.5 and
		// Hide to 0.1.
		clips.animationClips = new[] { Clip("Hide", 0.1f), Clip("FadeIn", 1f), Clip("FadeOut", 1f), Clip("DissolveFadeIn", 1.5f), Clip("DissolveFadeOut", 1.5f), Clip("Swipe", 0.5f) };
		transition._transitionAnimator.runtimeAnimatorController = clips;

		var uiContainer = Obj("VRUIContainer");
		// The rigs are built before the UI and before QualityManager, because the camera search
		// below only sees cameras that already exist.
		BuildRigs(uiContainer, manager._cameraRoot);
		BuildUI(uiContainer.transform);

		var quality = Obj("QualityManager").AddComponent<QualityManager>();
		// The cameras found here come from the three rigs made in BuildRigs; no later step in
		// Build adds a Camera.
		quality._cameras = Engine.All<Camera>().ToArray();
		quality._skySphere = Obj("SkySphere").transform;
		quality.lowQualityFarClipAmount = 400; quality.midQualityFarClipAmount = 800; quality.highQualityFarClipAmount = 1500;
		// At each level the sky sphere scale is 20 below the far clip amount: 380 against 400, 780
		// against 800 and 1480 against 1500.
		quality.lowQualitySphereScale = 380f; quality.midQualitySphereScale = 780f; quality.highQualitySphereScale = 1480f;

		var locomotion = Obj("Locomotion").AddComponent<Locomotion>();
		locomotion._musicRef = music;
		// The Rigidbody goes on the Locomotion object itself, not on a child.
		locomotion._rigidbody = locomotion.gameObject.AddComponent<Rigidbody>();
		// The analysis gives onset strengths of about 0.1-0.8, and the force is strength x deltaTime x multiplier.
		locomotion.multiplier = 50000f; locomotion.multiplierMax = 150000f;
		locomotion.mediumSpeedThreshold = 100f; locomotion.highSpeedThreshold = 300f;
		Fill(locomotion);

		var rail = Obj("RailGenerator").AddComponent<RailGenerator>();
		rail._musicRef = music;
		// The start point is a child of the rail object, so it moves with that object.
		rail._startPoint = Obj("_startPoint", rail.transform).transform;
		var plain = new Material { name = "PlainMaterial" };
		var wire = new Material { name = "WireframeMaterial", color = Color.cyan };
		// Both decorations share the same two Material instances; the arch is 60 long and may be
		// flipped, and the pillars are 40 long and may not.
		rail._railDecorations = new[] { Decoration("RailArch", 60f, true, plain, wire), Decoration("RailPillars", 40f, false, plain, wire) };

		var fps = Obj("FPS").AddComponent<FPS>();
		fps._warningGrid = Obj("_warningGrid", fps.transform).transform;
		// Components are added to the prefab object after Prefab returns it, so any copy made from
		// the prefab carries the Image and the FPSWarningFlag.
		fps.WarningFlagPrefab = Prefab("WarningFlag");
		fps.WarningFlagPrefab.AddComponent<Image>();
		fps.WarningFlagPrefab.AddComponent<FPSWarningFlag>().timeOut = 10f;
		// The orange used for low FPS is (1, 0.5, 0); medium is yellow and critical is red.
		fps.mediumFPSColor = Color.yellow; fps.lowFPSColor = new Color(1f, 0.5f, 0f); fps.criticalFPSColor = Color.red;
		Obj("DebugMenu").AddComponent<DebugMenu>()._FPSDisplay = fps.gameObject;

		BuildVisualizer();

		var iosGui = Obj("iOSMusicGUI").AddComponent<iOSMusicGUI>();
		// The iOS music GUI exists in the scene but starts disabled, so its Update-style callbacks
		// do not run until something enables it.
		iosGui.enabled = false;
	}

	// ---- VR rigs ----

	static void BuildRigs(GameObject uiContainer, Transform cameraRoot)
	{
		var vr = Obj("VRTypesManager").AddComponent<VRTypesManager>();
		// Mouse look goes on the camera root created in Build, so turning the mouse turns that
		// root.
		vr._mouseLook = cameraRoot.gameObject.AddComponent<SimpleSmoothMouseLook>(); // mouse look turns the camera root
		vr._vrUIContainer = uiContainer;
		var sphere = Obj("_uiTransitionSphere");
		vr._uiTransitionSphere = sphere.AddComponent<MatchTransformPosition>();
		// The transition sphere turns by 0.2 about the y axis through ConstantRotate.
		sphere.AddComponent<ConstantRotate>().rotateOffset = new Vector3(0f, 0.2f, 0f);

		// Each rig is created inactive; its children are made with active true but stay inactive
		// in the hierarchy until the rig itself is switched on.
		vr._OculusCameraRig = Obj("OculusCameraRig", null, false);
		vr._OculusUIParent = Obj("CenterEyeAnchor", vr._OculusCameraRig.transform).transform;
		vr._OculusUIParent.gameObject.AddComponent<Camera>();

		vr._SteamVRRig = Obj("SteamVRRig", null, false);
		vr._SteamVRUIParent = Obj("Camera (eye)", vr._SteamVRRig.transform).transform;
		vr._SteamVRUIParent.gameObject.AddComponent<Camera>();
		vr._ViveTrackedControllerLeft = Controller("Controller (left)", vr._SteamVRRig.transform, SteamVR_TrackedObject.EIndex.Device1);
		// The left controller uses tracked index Device1 and the right uses Device2.
		vr._ViveTrackedControllerRight = Controller("Controller (right)", vr._SteamVRRig.transform, SteamVR_TrackedObject.EIndex.Device2);
		vr._Pointer = Obj("_Pointer", vr._SteamVRRig.transform);

		vr._cardboardCameraRig = Obj("CardboardCameraRig", null, false);
		vr._cardboard = vr._cardboardCameraRig.AddComponent<Cardboard>();
		vr._cardboardMainCamera = Obj("Main Camera", vr._cardboardCameraRig.transform).transform;
		vr._cardboardMainCamera.gameObject.AddComponent<Camera>();
		vr._cardboardAudio = vr._cardboardMainCamera.gameObject.AddComponent<CardboardAudioListener>();
		// Fill runs last here, so the rigs, cameras and controllers set above are kept and only
		// the remaining empty public fields get placeholders.
		Fill(vr);
	}

	/// <summary>
	/// Each call makes its own ThrowBall prefab and its own kinematic attach point under the
	/// controller, so the left and right controllers share neither.
	/// </summary>
	static SteamVR_TrackedObject Controller(string name, Transform rig, SteamVR_TrackedObject.EIndex index)
	{
		var go = Obj(name, rig);
		var tracked = go.AddComponent<SteamVR_TrackedObject>();
		tracked.index = index;
		go.AddComponent<NotifyVRManagerOnControllerChange>();
		var thrower = go.AddComponent<SteamVR_TestThrow>();
		thrower.attachPoint = Obj("attach", go.transform).AddComponent<Rigidbody>();
		thrower.attachPoint.isKinematic = true;
		thrower.prefab = Prefab("ThrowBall");
		thrower.prefab.AddComponent<Rigidbody>();
		return tracked;
	}

	// ---- the UI and its thirteen panels ----

	static void BuildUI(Transform container)
	{
		var ui = Obj("UIManager", container).AddComponent<UIManager>();
		ui._loadingSongText = Label(ui, "_loadingSongText", "Loading song…").gameObject;
		// The loading text ping-pongs toward white at 0.2 alpha with a time of 1; the recenter
		// prompt below uses 0.5, so it pulses twice as fast.
		var pulse = ui._loadingSongText.AddComponent<UIPingPongColorTween>();
		pulse._endColor = new Color(1f, 1f, 1f, 0.2f); pulse.time = 1f;
		ui._recenterPanel = Label(ui, "_recenterPanel", "Look straight ahead to recenter").gameObject;
		var prompt = ui._recenterPanel.AddComponent<UIPingPongColorTween>();
		prompt._endColor = new Color(1f, 1f, 1f, 0.2f); prompt.time = 0.5f;
		// Each particle array holds a single element; the panels below are all children of the
		// UIManager object.
		ui._titleScreenParticles = new[] { Obj("TitleParticles", ui.transform).AddComponent<PlaygroundParticlesC>() };
		ui._generalMenuParticles = new[] { Obj("MenuParticles", ui.transform).AddComponent<PlaygroundParticlesC>() };

		ui._selectVRMode = Panel<UISelectVRModeController>(ui, "_selectVRMode");
		var mode = ui._selectVRMode;
		mode._selectVRModeContainer = Obj("_selectVRModeContainer", mode.transform);
		mode._selectVRTypeContainer = Obj("_selectVRTypeContainer", mode.transform);
		Label(mode._selectVRModeContainer.transform, "Heading", "Use a VR headset?");
		mode._vrButton = Btn(mode._selectVRModeContainer.transform, "_vrButton", "VR");
		mode._regularButton = Btn(mode._selectVRModeContainer.transform, "_regularButton", "Regular");
		mode._hoverVRButton = Obj("_hoverVRButton", mode._selectVRModeContainer.transform).AddComponent<SelectionSlider>();
		// This button is not stored in any field; its only effect is the listener that calls
		// InitSelectVRType.
		Btn(mode._selectVRModeContainer.transform, "_headsetTypeButton", "Other headsets").onClick.AddListener(mode.InitSelectVRType);
		mode._oculusButton = Btn(mode._selectVRTypeContainer.transform, "_oculusButton", "Oculus");
		mode._viveButton = Btn(mode._selectVRTypeContainer.transform, "_viveButton", "Vive");
		mode._cardboardButton = Btn(mode._selectVRTypeContainer.transform, "_cardboardButton", "Cardboard");

		ui._selectVRControl = Panel<UISelectVRControlTypeController>(ui, "_selectVRControl");
		Label(ui._selectVRControl, "Heading", "How do you select? Press the headset button, or gaze at the bar.");
		ui._selectVRControl._buttonPressSettingsButton = Btn(ui._selectVRControl, "_buttonPressSettingsButton", "Button press");
		// Fill runs after the button-press button is set, so only the panel's other buttons are
		// created here, each labelled by Pretty from its field name.
		Fill(ui._selectVRControl);

		ui._betaDisclaimer = Panel<UIBetaDisclaimerController>(ui, "_betaDisclaimer");
		Label(ui._betaDisclaimer, "Heading", "Beta: this is a development build.");
		Fill(ui._betaDisclaimer);
		// This must follow Fill, which creates _hoverCloseButton; that button's label comes out as
		// "Hover Close".
		HoverClick(ui._betaDisclaimer._hoverCloseButton);

		ui._titleScreen = Panel<UITitleScreenController>(ui, "_titleScreen");
		Label(ui._titleScreen, "Heading", "Music Visualizer");
		// The hint object lists the Linux, Windows and macOS players; the desktop mouse-look hint
		// in BuildVisualizer lists Android and iPhone instead.
		Label(ui._titleScreen, "CardboardHint", "Put your phone in a Cardboard viewer").gameObject.AddComponent<DisableOnPlatform>().platforms =
			new[] { RuntimePlatform.LinuxPlayer, RuntimePlatform.WindowsPlayer, RuntimePlatform.OSXPlayer };
		Fill(ui._titleScreen);

		ui._settings = Panel<UISettingsController>(ui, "_settings");
		Label(ui._settings, "Heading", "Settings");
		// The quality checkmarks are stored as GameObjects, one per level.
		ui._settings._qualityLowSelected = Label(ui._settings, "_qualityLowSelected", "✓ Low").gameObject;
		ui._settings._qualityMidSelected = Label(ui._settings, "_qualityMidSelected", "✓ Mid").gameObject;
		ui._settings._qualityHighSelected = Label(ui._settings, "_qualityHighSelected", "✓ High").gameObject;
		Fill(ui._settings);

		ui._purchase = Panel<UIPurchaseController>(ui, "_purchase");
		Label(ui._purchase, "Heading", "Support development with a donation");
		Fill(ui._purchase);

		ui._loadSong = Panel<UISongSelectController>(ui, "_loadSong");
		BuildBrowser(ui._loadSong);

		ui._launchCountDown = Panel<LaunchCountdownController>(ui, "_launchCountDown");
		ui._launchCountDown.countDownAmount = 3;
		Fill(ui._launchCountDown);
		// The clip can only be set once Fill has created _countAnim.
		ui._launchCountDown._countAnim.clip = Clip("CountPop", 0.5f);

		ui._show = Panel<UIShowController>(ui, "_show");
		Fill(ui._show);
		// _debugFloorPanel only exists after the Fill above; the reporter added to it then gets
		// its own Fill.
		var floor = ui._show._debugFloorPanel.AddComponent<UIVisReporter>();
		Fill(floor);

		ui._pause = Panel<UIPauseController>(ui, "_pause");
		Fill(ui._pause);

		ui._postShow = Panel<PostShowController>(ui, "_postShow");
		var post = ui._postShow;
		// The star rows are built before Fill(post); Fill replaces only null or empty arrays, so
		// it keeps these five-element arrays.
		post._songStars = Stars(post, "_songStars", post.SetSongRating);
		post._generalStars = Stars(post, "_generalStars", post.SetGeneralRating);
		Fill(post);

		ui._ConfirmOpenURL = Panel<UIConfirmOpenURLController>(ui, "_ConfirmOpenURL");
		Label(ui._ConfirmOpenURL, "Heading", "Open this link in your browser?");
		Fill(ui._ConfirmOpenURL);

		ui._announcementManager = Panel<UIAnnouncementManager>(ui, "_announcementManager");
		Label(ui._announcementManager, "Heading", "Thank you for your support!");
		Fill(ui._announcementManager);
	}

	static void BuildBrowser(UISongSelectController songSelect)
	{
		songSelect._fileBrowserRoot = Obj("_fileBrowserRoot", songSelect.transform);
		songSelect._iOSMusicBrowser = Obj("_iOSMusicBrowser", songSelect.transform).AddComponent<iOSMusic>();
		// iOSMusic's empty public fields are filled before the rest of the browser is built.
		Fill(songSelect._iOSMusicBrowser);

		// The older file browser in its root (hidden), with one entry that a filled gaze bar double-clicks.
		songSelect._fileBrowser = Obj("_fileBrowser", songSelect._fileBrowserRoot.transform).AddComponent<UI_FileBrowser>();
		var entry = Btn(songSelect._fileBrowser.transform, "Entry", "Music");
		// The gaze slider and the double-click helper sit on the entry's own object, and both
		// refer back to that same button.
		var doubleClick = entry.gameObject.AddComponent<FileBrowserDoubleClickOnHoverClick>();
		doubleClick._button = entry;
		doubleClick._hoverButton = entry.gameObject.AddComponent<SelectionSlider>();
		doubleClick._fileBrowser = songSelect._fileBrowser;

		songSelect._newBrowser = Obj("_newBrowser", songSelect.transform);
		var browser = songSelect._newBrowser.AddComponent<UIMediaBrowser>();
		// The back button is assigned to both the browser and the song select controller, so the
		// two fields point at one object.
		songSelect._newBrowserBackButton = browser._backButton = Btn(browser, "_backButton", "Back");
		browser._mediaFileButton = Prefab("MediaButton");
		var item = browser._mediaFileButton.AddComponent<UIMediaButton>();
		item._button = browser._mediaFileButton.AddComponent<Button>();
		item._vrInteractiveItem = browser._mediaFileButton.AddComponent<VRInteractiveItem>();
		// Fill creates _fileNotFoundNotify, so the label inside it has to be added after this
		// call.
		Fill(item);
		Label(item._fileNotFoundNotify.transform, "Text", "File not found");
		browser._alphabetPip = Prefab("Pip");
		var pip = browser._alphabetPip.AddComponent<UIAlphabetPip>();
		pip._button = browser._alphabetPip.AddComponent<Button>();
		// The pip's label starts empty.
		pip._text = Label(pip, "_text", "");
		// Fill(browser) creates _progressMeter and _mediaGrid; the Image and the ScrollRect below
		// depend on both existing.
		Fill(browser);
		browser._progressMeter.gameObject.AddComponent<Image>();

		var scroll = songSelect._newBrowser.AddComponent<VRScrollViewHelper>();
		scroll._scrollRect = browser._mediaGrid.gameObject.AddComponent<ScrollRect>();
		Fill(scroll);
		Fill(songSelect);
		// Fill(songSelect) runs last and creates _processingSong, which then starts hidden.
		songSelect._processingSong.gameObject.SetActive(false);
	}

	/// <summary>
	/// Builds five star buttons named Star1 to Star5, labelled ★1 to ★5, each reporting its rating
	/// through rate.
	/// </summary>
	static UIRatingStar[] Stars(PostShowController post, string name, Action<int> rate)
	{
		var row = Obj(name, post.transform);
		var stars = new UIRatingStar[5];
		for (int i = 0; i < 5; i++)
		{
			// The loop index is copied into rating so each listener keeps its own value. If the
			// listeners captured i directly, they would all read the shared loop variable after
			// the loop ends at 5, so every star would report 6.
			int rating = i + 1;
			var button = Btn(row.transform, "Star" + rating, "★" + rating);
			button.onClick.AddListener(() => rate(rating));
			stars[i] = button.gameObject.AddComponent<UIRatingStar>();
			Fill(stars[i]);
		}
		return stars;
	}

	/// <summary>A button that a filled gaze bar also clicks.</summary>
	static void HoverClick(Button button)
	{
		// The slider and the invoker are added to the button's own object.
		var hover = button.gameObject.AddComponent<InvokeButtonOnHoverClick>();
		hover._button = button;
		hover._hoverButton = button.gameObject.AddComponent<SelectionSlider>();
	}

	// ---- rail decorations and the visualizer ----

	static GameObject Decoration(string name, float length, bool canBeFlipped, Material plain, Material wire)
	{
		// The result is a prefab with a start cap at its origin and an end cap at z = length, for
		// example at z = 60 for RailArch. It also holds two cube mesh children that both use the
		// plain material.
		var go = Prefab(name);
		var prop = go.AddComponent<DecorProp>();
		prop._startCap = Obj("_startCap", go.transform).transform;
		prop._endCap = Obj("_endCap", go.transform).transform;
		prop._endCap.localPosition = new Vector3(0f, 0f, length);
		prop.canBeFlipped = canBeFlipped;
		prop.scaleMin = 0.8f; prop.scaleMax = 1.2f;
		prop.plainMaterial = plain; prop.wireframeMaterial = wire;
		for (int i = 0; i < 2; i++)
		{
			var part = Obj("Mesh" + i, go.transform);
			// Each Cube call builds a new Mesh, so no two parts share mesh data.
			part.AddComponent<MeshFilter>().sharedMesh = Cube();
			part.AddComponent<MeshRenderer>().sharedMaterial = plain;
		}
		return go;
	}

	static void BuildVisualizer()
	{
		var scale = Obj("ScaleObject").AddComponent<AVScaleTweener>();
		scale.maxScale = new Vector3(3f, 3f, 3f);
		// The chained assignment sets all four flags to true.
		scale.useX = scale.useY = scale.useZ = scale.useBass = true;
		scale.bassThreshold = 0.1f;
		// The ease factor and its maximum are both 8.
		scale.scaleEaseFactor = scale.scaleEaseFactorMax = 8f;

		var wireObject = Obj("WireframeObject");
		wireObject.AddComponent<MeshFilter>().sharedMesh = Cube();
		wireObject.AddComponent<MeshRenderer>().sharedMaterial = new Material { name = "Wireframe" };
		wireObject.AddComponent<AddWireframe>();
		var wire = wireObject.AddComponent<AVWireframeTweener>();
		wire.darkestColor = new Color(0.1f, 0f, 0.2f);
		wire.brightestColor = new Color(0f, 1f, 1f);
		// A linear curve from (0,0) to (1,1) passes progress through unchanged.
		wire.progressCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);

		var light = Obj("PulseLight").AddComponent<LightIntensityTweener>();
		light.maxIntensity = 4f; light.maxRange = 40f;
		light.useBass = light.useAllSmoothedMagnitude = true; light.divideMultiplier = 1f;
		light.intensityEaseFactor = light.rangeEaseFactor = 5f;

		var burst = Obj("ParticleBurst").AddComponent<AVParticleOneShot>();
		// The burst object's array holds one particle system, made as its child.
		burst._particles = new[] { Obj("Burst", burst.transform).AddComponent<PlaygroundParticlesC>() };
		burst.useBassOnset = true;

		var vignette = Obj("Vignette").AddComponent<ScreenVignetteController>();
		vignette._rawImage = vignette.gameObject.AddComponent<RawImage>();
		vignette._rawImage.color = new Color(0f, 0f, 0f, 0.6f);

		Obj("RotatingRing").AddComponent<ConstantRotate>().rotateOffset = new Vector3(0f, 0f, 0.5f);
		var spectrum = Obj("CircleSpectrum").AddComponent<CircleSpectrum>();
		// The eight planes are added to the spectrum's existing _planes list as its children.
		for (int i = 0; i < 8; i++) spectrum._planes.Add(Obj("Plane" + i, spectrum.transform).transform);

		var mouseLookOnly = Obj("DesktopMouseLookHint");
		mouseLookOnly.AddComponent<DisableOnPlatform>().platforms = new[] { RuntimePlatform.Android, RuntimePlatform.IPhonePlayer };
	}

	/// <summary>A cube of 24 vertices and 12 triangles with normals and tangents, as Unity's primitive has.</summary>
	public static Mesh Cube()
	{
		// Each of the six faces gets its own four vertices, so corners are not shared and every
		// face keeps its own normal and UVs; 6 × 4 = 24 vertices and 6 × 6 = 36 indices.
		var mesh = new Mesh { name = "Cube" };
		var verts = new Vector3[24]; var normals = new Vector3[24]; var tangents = new Vector4[24]; var uv = new Vector2[24];
		var tris = new int[36];
		Vector3[] faces = { Vector3.forward, Vector3.back, Vector3.up, Vector3.down, Vector3.right, Vector3.left };
		for (int f = 0; f < 6; f++)
		{
			Vector3 n = faces[f];
			// For the up and down faces, Cross(up, n) would be zero, so right is used instead. For
			// n = forward, Cross(up, forward) = right and v = Cross(forward, right) = up.
			Vector3 u = Mathf.Abs(n.y) > 0.5f ? Vector3.right : Vector3.Cross(Vector3.up, n);
			Vector3 v = Vector3.Cross(n, u);
			for (int c = 0; c < 4; c++)
			{
				// The corners c = 0..3 give (su, sv) = (-0.5,-0.5), (0.5,-0.5), (0.5,0.5),
				// (-0.5,0.5), going round the face; on the forward face, c = 0 is (-0.5,-0.5,0.5).
				float su = c == 1 || c == 2 ? 0.5f : -0.5f, sv = c >= 2 ? 0.5f : -0.5f;
				verts[f * 4 + c] = n * 0.5f + u * su + v * sv;
				normals[f * 4 + c] = n;
				tangents[f * 4 + c] = new Vector4(u.x, u.y, u.z, -1f);
				// Shifting by 0.5 maps each corner into 0..1; for example, c = 2 gets UV (1,1).
				uv[f * 4 + c] = new Vector2(su + 0.5f, sv + 0.5f);
			}
			// The two triangles split the quad along the diagonal from corner 0 to corner 2.
			int[] quad = { 0, 2, 1, 0, 3, 2 };
			for (int k = 0; k < 6; k++) tris[f * 6 + k] = f * 4 + quad[k];
		}
		mesh.vertices = verts; mesh.normals = normals; mesh.tangents = tangents; mesh.uv = uv;
		mesh.SetTriangles(tris, 0);
		return mesh;
	}

	// ---- helpers ----

	static GameObject Obj(string name, Transform parent = null, bool active = true)
	{
		var go = new GameObject(name);
		// SetParent with worldPositionStays false keeps the new object's local position at zero
		// under the parent.
		if (parent != null) go.transform.SetParent(parent, false);
		go.SetActive(active);
		return go;
	}

	static GameObject Prefab(string name) { return Engine.MakePrefab(new GameObject(name)); }

	static T Panel<T>(Component ui, string name) where T : Component { return Obj(name, ui.transform).AddComponent<T>(); }

	static Text Label(Component parent, string name, string text) { return Label(parent.transform, name, text); }
	static Text Label(Transform parent, string name, string text)
	{
		var label = Obj(name, parent).AddComponent<Text>();
		label.text = text;
		return label;
	}

	static Button Btn(Component parent, string name, string label) { return Btn(parent.transform, name, label); }
	static Button Btn(Transform parent, string name, string label)
	{
		var button = Obj(name, parent).AddComponent<Button>();
		// Every button made here has a child Text object named "Text" that holds its label.
		Label(button.transform, "Text", label);
		return button;
	}

	static AnimationClip Clip(string name, float length) { return new AnimationClip { name = name, length = length }; }

	/// <summary>Gives each still-empty public reference field a child object carrying that component, named after the field.</summary>
	static void Fill(Component c)
	{
		// Only public instance fields are examined; properties, private fields and fields of other
		// types are left untouched.
		foreach (var f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
		{
			Type t = f.FieldType;
			object value = f.GetValue(c);
			// A null GameObject field gets a child named after the field; for example,
			// _debugFloorPanel becomes a child called "_debugFloorPanel".
			if (t == typeof(GameObject) && (GameObject)value == null) f.SetValue(c, Obj(f.Name, c.transform));
			else if (typeof(Component).IsAssignableFrom(t) && (Component)value == null) f.SetValue(c, Make(c.transform, f.Name, t));
			else if (t.IsArray && typeof(Component).IsAssignableFrom(t.GetElementType()) && (value == null || ((Array)value).Length == 0))
			{
				// An array of components that is null or empty is replaced by an array holding
				// exactly one new component.
				var array = Array.CreateInstance(t.GetElementType(), 1);
				array.SetValue(Make(c.transform, f.Name, t.GetElementType()), 0);
				f.SetValue(c, array);
			}
		}
	}

	static Component Make(Transform parent, string name, Type t)
	{
		if (t == typeof(Button)) return Btn(parent, name, Pretty(name));
		if (t == typeof(Text)) return Label(parent, name, Pretty(name));
		var go = Obj(name, parent);
		// A Transform cannot be added as a component, so for a Transform field the new object's
		// own transform is returned.
		return t == typeof(Transform) ? go.transform : go.AddComponent(t);
	}

	/// <summary>"_mailingListButton" → "Mailing List".</summary>
	static string Pretty(string field)
	{
		string s = field.TrimStart('_');
		// The Length > 6 check keeps a field named "_Button" as "Button" instead of cutting it to
		// an empty string.
		if (s.EndsWith("Button") && s.Length > 6) s = s.Substring(0, s.Length - 6);
		var sb = new System.Text.StringBuilder();
		for (int i = 0; i < s.Length; i++)
		{
			// A space is inserted only before a capital that follows a non-capital, so runs of
			// capitals stay together: "_FPSDisplay" gives "FPSDisplay", while "_hoverCloseButton"
			// gives "Hover Close".
			if (i > 0 && char.IsUpper(s[i]) && !char.IsUpper(s[i - 1])) sb.Append(' ');
			sb.Append(i == 0 ? char.ToUpper(s[i]) : s[i]);
		}
		return sb.ToString();
	}
}
