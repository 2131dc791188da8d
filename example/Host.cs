// The example host: plays the engine's host part for the game. It starts the game, steps frames
// through the engine stand-in, and plays typed commands, one a line, printing the scene's state
// after each: drag <degrees>, press <Method> [argument], wait <seconds>, load <Scene>.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host {

	public const float Frame = 1f / 60f;

	public static void Main (string[] args) {
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		Start (args.Length > 0 ? args [0] : "PlayerPrefs.txt");
		PrintState ();
		for (string line; (line = Console.ReadLine ()) != null;) {
			string[] words = line.Split (' ', 3, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) {
				continue;
			}
			Console.WriteLine ("> " + line);
			try {
				if (words [0] == "drag") {
					Drag (float.Parse (words [1], CultureInfo.InvariantCulture));
				} else if (words [0] == "press" && !Press (words [1], words.Length > 2 ? words [2] : null)) {
					Console.WriteLine ("no button in this scene calls " + words [1]);
				} else if (words [0] == "wait") {
					Wait (float.Parse (words [1], CultureInfo.InvariantCulture));
				} else if (words [0] == "load") {
					Open (words [1]);
				} else if (words [0] != "press") {
					throw new FormatException ();
				}
			} catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is InvalidOperationException) {
				Console.WriteLine ("commands: drag <degrees>, press <Method> [argument], wait <seconds>, load <Scene>");
			}
			PrintState ();
		}
	}

	/// <summary>Starts the game at its first scene, with the PlayerPrefs saved in prefsPath.</summary>
	public static void Start (string prefsPath) {
		PlayerPrefs.path = prefsPath;
		SceneManager.sceneBuilder = Scenes.Build;
		Load ("Start");
		Wait (2 * Frame);
	}

	/// <summary>Loads a scene: after this its objects are built and awake, and start with the next frame.</summary>
	public static void Load (string scene) {
		SceneManager.LoadScene (scene);
		Engine.Step (Frame);
	}

	/// <summary>Loads a scene and plays its first frame, where its components start.</summary>
	public static void Open (string scene) {
		Load (scene);
		Engine.Step (Frame);
	}

	public static void Wait (float seconds) {
		for (float time = 0f; time < seconds - 0.001f; time += Frame) {
			Engine.Step (Frame);
		}
	}

	/// <summary>Turns the level's dial by degrees with the mouse (positive is anti-clockwise), releases
	/// it, and waits until the snap and the hands' moves are done.</summary>
	public static void Drag (float degrees) {
		GameObject dial = Engine.Find<MouseRotation> ().First ().gameObject;
		int steps = (int)Math.Ceiling (Math.Abs (degrees) / 5f);
		MouseAt (dial, 90f);
		Engine.Press (dial);
		for (int step = 1; step <= steps; step++) {
			MouseAt (dial, 90f + degrees * step / steps);
			Engine.Step (Frame);
		}
		Engine.Release (dial);
		Wait (0.6f);
	}

	static void MouseAt (GameObject dial, float degrees) {
		double radians = degrees * Math.PI / 180.0;
		Input.mousePosition = dial.transform.position + new Vector3 ((float)Math.Cos (radians), (float)Math.Sin (radians));
	}

	/// <summary>Clicks a button whose OnClick calls this public method of a component in the scene.</summary>
	public static bool Press (string method, string argument = null) {
		foreach (MonoBehaviour behaviour in Engine.Find<MonoBehaviour> ()) {
			MethodInfo handler = behaviour.GetType ().GetMethod (method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);
			if (handler != null) {
				object[] args = handler.GetParameters ().Select (p => Convert.ChangeType (argument, p.ParameterType)).ToArray ();
				handler.Invoke (behaviour, BindingFlags.DoNotWrapExceptions, null, args, null);
				// A scene that it loads is built at the end of the first frame and starts in the second.
				Wait (2 * Frame);
				return true;
			}
		}
		return false;
	}

	static void PrintState () {
		string state = "[" + SceneManager.GetActiveScene ().name + "]";
		foreach (LevelController level in Engine.Find<LevelController> ()) {
			state += " " + level.LevelState + ", clock complete: " + Engine.Find<Clock> ().All (c => c.IsComplete);
			foreach (HandMover hand in Engine.Find<HandMover> ()) {
				ProgressBar bar = Engine.Objects.First (o => o.name == hand.name + "Progress").GetComponent<ProgressBar> ();
				state += $", {hand.name} {hand.transform.localEulerAngles.z:0}° progress {bar.GetValue ():0.##}";
			}
		}
		if (Engine.Find<LevelSelectButton> ().Any ()) {
			state += " complete: " + CompleteLevels ();
		}
		if (Engine.Find<AdScreenUIHandler> ().Any ()) {
			state += " shown: " + Shown ();
		}
		Console.WriteLine (state);
	}

	/// <summary>The level select buttons tinted as complete.</summary>
	public static string CompleteLevels () => string.Join (" ", Engine.Find<LevelSelectButton> ().Where (b => b.GetComponent<Image> ().color.a > 0f).Select (b => b.name));

	/// <summary>The unlock screen's panels that are shown, and its continue button once it is.</summary>
	public static string Shown () => string.Join (" ", Engine.Objects.Where (o => o.activeSelf && (o.name.EndsWith ("Panel") || o.name == "ContinueButton")).Select (o => o.name));
}
