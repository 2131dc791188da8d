// The host's part of the engine: builds in code each scene that the game loads by name, with the
// objects, tags, components and serialized values that its scene file would hold.
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public static class Scenes {

	/// <summary>
	/// Engine's scene load runs this, through the SceneManager.sceneBuilder that Host.Start sets.
	/// Every object made here counts as part of the scene, and its components wake only after the
	/// whole build returns.
	/// </summary>
	public static void Build (string name) {
		// The name's digits are joined into one number: LevelSelect2 gives 2 and
		// UnlockLevelSet3Screen gives 3. Each branch below rebuilds the name from that number, so
		// Level012 (number 12, rebuilt as Level12) matches nothing. A name with no digits gives 0,
		// which lies outside every numbered range.
		int number = int.TryParse (new string (name.Where (char.IsDigit).ToArray ()), out int n) ? n : 0;
		if (name == "Start") {
			Add<Preferences> (new GameObject ("Preferences"));
			Add<GameStart> (new GameObject ("GameStart"));
		} else if (name == "Cookies") {
			Add<CookiesInputHandler> (new GameObject ("Cookies"));
		} else if (name == "Congratulations") {
			Add<CongatulationsUIHandler> (new GameObject ("Congratulations"));
		} else if (name == "LevelSelect" + number && number >= 1 && number <= 3) {
			LevelSelect (number);
		} else if (name == "Level" + number && number >= 1 && number <= 24) {
			Level (number);
		} else if (name == "UnlockLevelSet" + number + "Screen" && (number == 2 || number == 3)) {
			UnlockScreen (number);
		}
		// Title holds none of the game's scripts, and an unknown name loads an empty scene.
	}

	/// <summary>Sets a serialized field, private ones too, as a scene file does.</summary>
	public static void Set (object target, string field, object value) =>
		target.GetType ().GetField (field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue (target, value);

	static T Add<T> (GameObject gameObject, params (string field, object value)[] fields) where T : Component {
		// A component added earlier may already have put a T on the object through its
		// RequireComponent. Reusing that T keeps one per object, so the fields set here are the
		// ones the game reads.
		T component = gameObject.GetComponent<T> () ?? gameObject.AddComponent<T> ();
		foreach (var (field, value) in fields) {
			Set (component, field, value);
		}
		// Every Interpolation of these scenes has a straight curve.
		if (gameObject.GetComponent<Interpolation> () is Interpolation lerp) {
			Set (lerp, "_interpolationCurve", AnimationCurve.Linear (0f, 0f, 1f, 1f));
		}
		return component;
	}

	/// <summary>
	/// Tag and activity are set before any component is added, so an object made inactive here is
	/// already skipped by Find and FindGameObjectsWithTag.
	/// </summary>
	static GameObject Make (string name, float x = 0f, float y = 0f, string tag = "Untagged", bool active = true) {
		GameObject gameObject = new GameObject (name) { tag = tag };
		gameObject.transform.position = new Vector3 (x, y);
		gameObject.SetActive (active);
		return gameObject;
	}

	/// <summary>
	/// Clips default to half a second; the level-complete and clock sounds pass one second.
	/// </summary>
	static AudioClip Clip (string name, float length = 0.5f) => new AudioClip { name = name, length = length };

	static void LevelSelect (int set) {
		GameObject select = Make ("LevelSelect");
		Add<LevelSelectInputHandler> (select, ("SetNumber", set));
		Add<AudioSource> (select);
		Add<ButtonSFXHandler> (select, ("positiveSFX", Clip ("positive-button")), ("negativeSFX", Clip ("negative-button")));
		// Set s shows levels 8s-7 to 8s, each button with its levelNumber; for example, set 2
		// gives Level9Button to Level16Button.
		for (int level = set * 8 - 7; level <= set * 8; level++) {
			Add<LevelSelectButton> (Make ("Level" + level + "Button"), ("levelNumber", level));
		}
	}

	static void Level (int number) {
		GameObject controller = Make ("LevelController", tag: "LevelController");
		Add<AudioSource> (controller, ("clip", Clip ("level-complete", 1f)));
		Add<MixerSnapshotChanger> (controller, ("_soundOnSnapshot", new AudioMixerSnapshot { name = "SoundOn" }), ("_soundOffSnapshot", new AudioMixerSnapshot { name = "SoundOff" }));
		// LevelNumber is stored as text, and level 24 gets NONE because it has no next scene.
		Add<LevelController> (controller, ("LevelNumber", number.ToString ()), ("_nextLevel", number < 24 ? "Level" + (number + 1) : "NONE"),
			("LevelEndPFX", Add<ParticleSystem> (Make ("LevelEndPFX"))));

		Add<FadePanel> (Make ("MaskPanel", tag: "MaskPanel"), ("InitialAlpha", 1f));
		Add<LevelCompleteUIController> (Make ("LevelCompletePanel", tag: "LevelCompletePanel"),
			("ExitButton", Add<Image> (Make ("ExitButton"))), ("NextButton", Add<Image> (Make ("NextButton"))), ("ShareButton", Add<Image> (Make ("ShareButton"))),
			("PanelFaders", new[] { Add<FadePanel> (Make ("CompletePanelFader")), Add<FadePanel> (Make ("CompleteButtonsFader")) }));
		Add<Text> (Make ("LevelBanner", tag: "LevelBanner"));
		Add<InputHandler> (Make ("InputHandler"));

		// The clock, its hands, face and centre all sit at x = 3, where the decoration line ends;
		// the hands start at positions 6, 6 and 8.
		GameObject clock = Make ("Clock", 3f, 0f, "Clock");
		Add<Clock> (clock, ("BigHand", Hand ("BigHand")), ("MediumHand", Hand ("MediumHand")), ("SmallHand", Hand ("SmallHand")),
			("ClockCompleteAVFX", Effect ("ClockCompleteAVFX", "clock-complete")), ("ClockNotCompleteAVFX", Effect ("ClockNotCompleteAVFX", "clock-not-complete")),
			("ClockFace", Make ("ClockFace", 3f).transform), ("ClockCentre", Make ("ClockCentre", 3f).transform), ("ReturnLerp", Add<Interpolation> (clock)),
			("BigHandStart", 6), ("MediumHandStart", 6), ("SmallHandStart", 8));

		// The dial's ticks move the big and medium hands: two clockwise ticks solve the clock.
		GameObject petals = Make ("Petals");
		// There is one receiver with one message, so each tick moves the big and medium hands
		// together. TickSource rewrites the message's ReverseTick on every turn.
		TickSource tickSource = Add<TickSource> (Make ("TickSource", tag: "TickSource"), ("_receivers", new[] { clock }),
			("_messages", new[] { new TickMessage { BigTick = true, MediumTick = true } }), ("_petalRotation", Add<PetalRotation> (petals, ("_interpolation", Add<Interpolation> (petals)))));
		GameObject dial = Make ("Dial");
		// The snap points run 0, 45, … 360, nine in all, so both 0 and 360 are targets.
		Add<MouseRotation> (dial, ("_snapInterpolation", Add<Interpolation> (dial)), ("_tickSource", tickSource),
			("_snapPoints", Enumerable.Range (0, 9).Select (i => i * 45f).ToArray ()));

		// The line runs from the tick source to the clock.
		GameObject line = Make ("DecorationLine"), lineStart = Make ("LineStart"), lineEnd = Make ("LineEnd", 3f);
		Add<DecorationLine> (line, ("_lineRenderer", Add<LineRenderer> (line)), ("LineStart", lineStart.transform), ("StartSprite", Add<SpriteRenderer> (lineStart)),
			("LineEnd", lineEnd.transform), ("EndSprite", Add<SpriteRenderer> (lineEnd)),
			("Chevron", new Sprite { name = "Chevron" }), ("Node", new Sprite { name = "Node" }),
			("_startType", DecorationLine.NodeType.Node), ("_endType", DecorationLine.NodeType.Chevron));
		GameObject bezier = Make ("CubicBezier");
		// The curve runs from (0, -2) to (3, -2) and bows down through control points at y = -3.
		Add<CubicBezier> (bezier, ("P0", Make ("P0", 0f, -2f).transform), ("P1", Make ("P1", 1f, -3f).transform), ("P2", Make ("P2", 2f, -3f).transform),
			("P3", Make ("P3", 3f, -2f).transform), ("line", Add<LineRenderer> (bezier)));
	}

	/// <summary>
	/// The progress bar's object is named after the hand plus Progress, which is the name
	/// Host.PrintState looks up.
	/// </summary>
	static HandMover Hand (string name) {
		GameObject hand = Make (name, 3f);
		return Add<HandMover> (hand, ("_tickInterpolation", Add<Interpolation> (hand)), ("_progressBar", Add<ProgressBar> (Make (name + "Progress"))));
	}

	static GameObject Effect (string name, string clip) {
		// Made through Engine.Prefab, so the effect stays out of the scene's object list and Find
		// does not return it.
		GameObject effect = Engine.Prefab (name);
		Add<ClockCompleteAVFX> (effect, ("_sfx", new[] { Clip (clip, 1f) }));
		Interpolation lerp = Add<Interpolation> (effect);
		// AddComponent is called directly, not through Add, so the ripple always gets an
		// AudioSource of its own even if the object already has one.
		AudioSource rippleSFX = effect.AddComponent<AudioSource> ();
		rippleSFX.clip = Clip ("ripple");
		// Alpha and scale share one Interpolation, which Add has given the straight curve.
		Add<Ripple> (effect, ("_alphaInterpolation", lerp), ("_scaleInterpolation", lerp),
			("_renderers", new[] { Add<SpriteRenderer> (effect) }), ("_rippleSFX", rippleSFX));
		return effect;
	}

	static void UnlockScreen (int set) {
		// Of the panels, only StartMessagePanel begins active. The failed, please-wait and
		// thank-you panels and ContinueButton begin inactive, so Host.Shown at first reports only
		// the start panel.
		Add<AdScreenUIHandler> (Make ("UnlockScreen"),
			("startMessagePanel", Make ("StartMessagePanel")), ("watchAdButton", Add<Button> (Make ("WatchAdButton"))),
			("shareButton", Add<Button> (Make ("ShareButton"))), ("notNowButton", Add<Button> (Make ("NotNowButton"))),
			("failedMessagePanel", Make ("FailedMessagePanel", active: false)), ("goBackButton", Add<Button> (Make ("GoBackButton"))),
			("pleaseWaitMessagePanel", Make ("PleaseWaitMessagePanel", active: false)), ("thankyouPanel", Make ("ThankyouPanel", active: false)),
			("continueButton", Add<Button> (Make ("ContinueButton", active: false))), ("adController", Add<RewardedAdScreenController> (Make ("AdController"))),
			("levelSetToUnlock", set));
	}
}
