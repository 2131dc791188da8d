// Stand-in for the Unity engine's object model and player loop (UnityEngine, UnityEngine.SceneManagement).
// Not Unity: only the members that the game calls, and Engine, the part that the host drives:
// it steps frames (Awake, Start, Update, coroutines, LateUpdate, end of frame), presses the mouse
// on objects and builds each scene that the game loads through SceneManager.sceneBuilder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public class Object {
		public string name;
		internal bool destroyed;

		public static void Destroy (Object obj, float t = 0f) => Engine.doomed.Add ((obj, Engine.time + t));

		/// <summary>
		/// The original is cast to GameObject, so only whole objects can be copied here; Unity's
		/// Instantiate also takes a component and copies its GameObject with it.
		/// </summary>
		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) => Engine.Instantiate ((GameObject)original, position, rotation);

		public override string ToString () => name;
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;

		public T GetComponent<T> () => gameObject.GetComponent<T> ();
	}

	public class MonoBehaviour : Component {
		internal bool started;

		public void StartCoroutine (string methodName) => Engine.StartCoroutine (this, methodName);

		public void StopCoroutine (string methodName) => Engine.StopCoroutine (this, methodName);
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object {
		public string tag = "Untagged";
		public readonly Transform transform;
		public bool activeSelf { get; private set; } = true;
		internal readonly List<Component> components = new List<Component> ();
		internal bool prefab;

		public GameObject (string name) {
			this.name = name;
			transform = (Transform)Engine.Attach (this, typeof (Transform));
			Engine.objects.Add (this);
		}

		public T AddComponent<T> () where T : Component => (T)AddComponent (typeof (T));

		public Component AddComponent (Type type) {
			foreach (RequireComponent required in type.GetCustomAttributes (typeof (RequireComponent), true)) {
				if (!components.Any (required.type.IsInstanceOfType)) {
					AddComponent (required.type);
				}
			}
			Component component = Engine.Attach (this, type);
			Engine.Awake (component);
			return component;
		}

		public T GetComponent<T> () => components.OfType<T> ().FirstOrDefault ();

		/// <summary>
		/// Only the flag changes here; Unity also calls OnEnable or OnDisable, and calls Awake on
		/// an object that has not yet woken.
		/// </summary>
		public void SetActive (bool value) => activeSelf = value;

		public static GameObject FindGameObjectWithTag (string tag) => FindGameObjectsWithTag (tag).FirstOrDefault ();

		public static GameObject[] FindGameObjectsWithTag (string tag) => Engine.objects.Where (o => o.activeSelf && o.tag == tag).ToArray ();

		public void SendMessage (string methodName, SendMessageOptions options) => Engine.Send (this, methodName, new object[0], options);

		public void SendMessage (string methodName, object value, SendMessageOptions options) => Engine.Send (this, methodName, new[] { value }, options);
	}

	public sealed class WaitForSeconds {
		internal readonly float seconds;

		public WaitForSeconds (float seconds) => this.seconds = seconds;
	}

	public sealed class WaitForEndOfFrame { }

	public static class Engine {
		internal static readonly List<GameObject> objects = new List<GameObject> ();
		internal static readonly List<(Object obj, float at)> doomed = new List<(Object, float)> ();
		static readonly List<Routine> routines = new List<Routine> ();
		static readonly List<Component> unawake = new List<Component> ();
		internal static string pendingScene, activeScene;
		internal static float time;
		static int frame;
		static bool building, stepping, endOfFrame;

		sealed class Routine {
			public MonoBehaviour owner;
			public string name;
			public IEnumerator body;
			public bool stopped, atEndOfFrame;
			public int frame;
			public float until;
		}

		public static void Print (string line) => Console.WriteLine (line);

		/// <summary>The active components of type T in the loaded scene, in the order they were added.</summary>
		public static List<T> Find<T> () => objects.Where (o => o.activeSelf).SelectMany (o => o.components).OfType<T> ().ToList ();

		public static IEnumerable<GameObject> Objects => objects;

		/// <summary>A GameObject that stays out of the scene, as a prefab asset does: Instantiate copies it.</summary>
		public static GameObject Prefab (string name) {
			GameObject prefab = new GameObject (name) { prefab = true };
			objects.Remove (prefab);
			return prefab;
		}

		/// <summary>One frame: Start, Update, coroutines, LateUpdate, end of frame, destroys, then a scene load.</summary>
		public static void Step (float deltaTime) {
			frame++;
			stepping = true;
			Time.deltaTime = deltaTime;
			time += deltaTime;
			foreach (MonoBehaviour behaviour in Find<MonoBehaviour> ().Where (b => !b.started)) {
				behaviour.started = true;
				Call (behaviour, "Start");
			}
			Each ("Update");
			Resume (false);
			Each ("LateUpdate");
			endOfFrame = true;
			Resume (true);
			endOfFrame = stepping = false;
			foreach (var due in doomed.Where (d => d.at <= time).ToList ()) {
				doomed.Remove (due);
				Kill (due.obj);
			}
			if (pendingScene != null) {
				Load ();
			}
		}

		public static void Press (GameObject target) => Each ("OnMouseDown", target.components);

		public static void Release (GameObject target) => Each ("OnMouseUp", target.components);

		static void Each (string method, IEnumerable<Component> components = null) {
			foreach (MonoBehaviour behaviour in (components ?? Find<Component> ()).OfType<MonoBehaviour> ().Where (b => b.started).ToList ()) {
				Call (behaviour, method);
			}
		}

		static void Load () {
			foreach (GameObject gameObject in objects.ToList ()) {
				Kill (gameObject);
			}
			routines.Clear ();
			activeScene = pendingScene;
			pendingScene = null;
			Print ("[scene] " + activeScene);
			building = true;
			SceneManagement.SceneManager.sceneBuilder?.Invoke (activeScene);
			building = false;
			// Components on objects built inactive wake here too, unlike Unity, where Awake waits
			// until the object is first activated.
			foreach (Component component in unawake) {
				Call (component, "Awake");
			}
			unawake.Clear ();
		}

		static void Kill (Object target) {
			target.destroyed = true;
			if (target is GameObject gameObject) {
				objects.Remove (gameObject);
				gameObject.components.ForEach (c => c.destroyed = true);
			} else if (target is Component component) {
				component.gameObject.components.Remove (component);
			}
		}

		internal static Component Attach (GameObject gameObject, Type type) {
			Component component = (Component)Activator.CreateInstance (type, true);
			component.gameObject = gameObject;
			component.name = gameObject.name;
			gameObject.components.Add (component);
			return component;
		}

		// A scene's components wake once the whole scene is built, as they do when a scene file loads.
		internal static void Awake (Component component) {
			if (building) {
				unawake.Add (component);
			} else if (!component.gameObject.prefab) {
				Call (component, "Awake");
			}
		}

		internal static GameObject Instantiate (GameObject original, Vector3 position, Quaternion rotation) {
			GameObject copy = new GameObject (original.name + "(Clone)") { tag = original.tag };
			var copies = new Dictionary<object, object> { [original] = copy, [original.transform] = copy.transform };
			foreach (Component component in original.components.Skip (1)) {
				copies [component] = Attach (copy, component.GetType ());
			}
			foreach (Component from in original.components) {
				CopyFields (from, copies [from], copies);
			}
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			copy.components.ForEach (Awake);
			return copy;
		}

		// References into the original point at the copy's own parts, as Unity's Instantiate does.
		static void CopyFields (object from, object to, Dictionary<object, object> copies) {
			for (Type type = from.GetType (); type != typeof (Component); type = type.BaseType) {
				foreach (FieldInfo field in type.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					// Every instance field is copied, private unserialized ones too, and arrays of
					// non-Object values and lists are shared with the original. Unity copies only
					// serialized fields and gives the copy its own arrays and lists.
					object value = field.GetValue (from);
					if (value is Object[] items) {
						Object[] mapped = (Object[])items.Clone ();
						for (int i = 0; i < items.Length; i++) {
							mapped [i] = items [i] != null && copies.TryGetValue (items [i], out object item) ? (Object)item : items [i];
						}
						value = mapped;
					} else if (value != null && copies.TryGetValue (value, out object copied)) {
						value = copied;
					}
					field.SetValue (to, value);
				}
			}
		}

		internal static void Send (GameObject target, string method, object[] args, SendMessageOptions options) {
			bool received = false;
			foreach (MonoBehaviour behaviour in target.components.OfType<MonoBehaviour> ().ToList ()) {
				received |= Call (behaviour, method, args);
			}
			if (!received && options == SendMessageOptions.RequireReceiver) {
				Print ("[error] SendMessage " + method + " has no receiver on " + target.name);
			}
		}

		static MethodInfo Method (object target, string name, int parameters) =>
			target.GetType ().GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.FirstOrDefault (m => m.Name == name && m.GetParameters ().Length == parameters);

		/// <summary>Calls a method by name, private ones too, as the engine calls Start or a SendMessage receiver.</summary>
		internal static bool Call (object target, string name, params object[] args) {
			MethodInfo method = Method (target, name, args.Length);
			method?.Invoke (target, BindingFlags.DoNotWrapExceptions, null, args, null);
			return method != null;
		}

		internal static void StartCoroutine (MonoBehaviour owner, string name) {
			IEnumerator body = (IEnumerator)Method (owner, name, 0).Invoke (owner, BindingFlags.DoNotWrapExceptions, null, null, null);
			Routine routine = new Routine { owner = owner, name = name, body = body };
			routines.Add (routine);
			Advance (routine);
		}

		internal static void StopCoroutine (MonoBehaviour owner, string name) {
			foreach (Routine routine in routines.Where (r => r.owner == owner && r.name == name)) {
				routine.stopped = true;
			}
		}

		// Runs a coroutine to its next yield and notes when that yield lets it go on.
		static void Advance (Routine routine) {
			if (!routine.body.MoveNext () || routine.stopped) {
				routines.Remove (routine);
				return;
			}
			object wait = routine.body.Current;
			routine.atEndOfFrame = wait is WaitForEndOfFrame;
			routine.frame = routine.atEndOfFrame && stepping && !endOfFrame ? frame : frame + 1;
			routine.until = wait is WaitForSeconds seconds ? time + seconds.seconds : 0f;
		}

		static void Resume (bool atEndOfFrame) {
			foreach (Routine routine in routines.ToList ()) {
				// Coroutines of an inactive object keep running here; Unity stops them when the
				// object is deactivated.
				if (!routine.stopped && !routine.owner.destroyed && routine.atEndOfFrame == atEndOfFrame && routine.frame <= frame && routine.until <= time) {
					Advance (routine);
				}
			}
			routines.RemoveAll (r => r.stopped || r.owner.destroyed);
		}
	}
}

namespace UnityEngine.SceneManagement {

	public struct Scene {
		public string name;
	}

	public static class SceneManager {
		/// <summary>The host's part: builds the named scene's objects when the game loads it.</summary>
		public static Action<string> sceneBuilder;

		// As in Unity, the load happens at the end of the frame.
		public static void LoadScene (string sceneName) => Engine.pendingScene = sceneName;

		public static Scene GetActiveScene () => new Scene { name = Engine.activeScene };
	}
}
