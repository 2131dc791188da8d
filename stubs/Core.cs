// Stand-in for Unity's core value types and services (UnityEngine): vectors, quaternions and Mathf
// for turns about z, Transform (no parenting: local equals world), AnimationCurve (straight lines
// between keys), time, mouse, camera, logs, random numbers, attributes, and PlayerPrefs kept in a
// plain key=value file whose path the host sets. Not Unity: only the members that the game calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {

	public struct Vector2 {
		public float x, y;

		public Vector2 (float x, float y) { this.x = x; this.y = y; }

		public static Vector2 right => new Vector2 (1f, 0f);
		public float magnitude => (float)Math.Sqrt (x * x + y * y);

		public static float Angle (Vector2 from, Vector2 to) {
			double lengths = from.magnitude * to.magnitude;
			return lengths < 1e-15 ? 0f : (float)(Math.Acos (Math.Clamp ((from.x * to.x + from.y * to.y) / lengths, -1, 1)) * Mathf.Rad2Deg);
		}

		public static Vector2 ClampMagnitude (Vector2 vector, float maxLength) {
			float length = vector.magnitude;
			return length > maxLength ? new Vector2 (vector.x / length * maxLength, vector.y / length * maxLength) : vector;
		}

		public static implicit operator Vector2 (Vector3 v) => new Vector2 (v.x, v.y);
		public static implicit operator Vector3 (Vector2 v) => new Vector3 (v.x, v.y, 0f);
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3 (float x, float y, float z = 0f) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 one => new Vector3 (1f, 1f, 1f);

		public void Normalize () {
			float length = (float)Math.Sqrt (x * x + y * y + z * z);
			this = length > 1e-5f ? new Vector3 (x / length, y / length, z / length) : new Vector3 ();
		}

		public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator - (Vector3 a, Vector3 b) => new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
	}

	/// <summary>Turns about z only, which is all the game makes.</summary>
	public struct Quaternion {
		public float x, y, z, w;

		public static Quaternion identity => new Quaternion { w = 1f };

		public static Quaternion Euler (Vector3 euler) => Euler (euler.x, euler.y, euler.z);

		/// <summary>
		/// Only z is used here and x and y are ignored, unlike Unity's Euler, which turns about all
		/// three axes.
		/// </summary>
		public static Quaternion Euler (float x, float y, float z) {
			double half = z * Math.PI / 360.0;
			return new Quaternion { z = (float)Math.Sin (half), w = (float)Math.Cos (half) };
		}

		// In 0..360, rounded to a thousandth of a degree as the engine's float noise would be.
		public Vector3 eulerAngles {
			get {
				double angle = Math.Round (Math.Atan2 (z, w) * 360.0 / Math.PI, 3);
				return new Vector3 (0f, 0f, (float)((angle % 360.0 + 360.0) % 360.0));
			}
		}
	}

	public static class Mathf {
		public const float Rad2Deg = (float)(180.0 / Math.PI);

		public static float Abs (float f) => Math.Abs (f);
		public static int Abs (int value) => Math.Abs (value);
		public static float Atan2 (float y, float x) => (float)Math.Atan2 (y, x);
		public static int RoundToInt (float f) => (int)Math.Round (f);
		public static float Round (float f) => (float)Math.Round (f);
	}

	public struct Color {
		public float r, g, b, a;

		public Color (float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public static Color white => new Color (1f, 1f, 1f);
		public static Color blue => new Color (0f, 0f, 1f);
	}

	public class Transform : Component {
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Vector3 localPosition { get => position; set => position = value; }
		public Quaternion localRotation { get => rotation; set => rotation = value; }
		public Vector3 localEulerAngles => rotation.eulerAngles;

		/// <summary>
		/// Only eulers.z is added, so this stub turns about z alone; Unity's Rotate turns about all
		/// three axes, by default in local space.
		/// </summary>
		public void Rotate (Vector3 eulers) => rotation = Quaternion.Euler (0f, 0f, rotation.eulerAngles.z + eulers.z);
	}

	public struct Keyframe {
		public float time, value;

		public Keyframe (float time, float value) { this.time = time; this.value = value; }
	}

	public class AnimationCurve {
		readonly Keyframe[] keys;

		public AnimationCurve (params Keyframe[] keys) => this.keys = keys.OrderBy (k => k.time).ToArray ();

		public static AnimationCurve Linear (float timeStart, float valueStart, float timeEnd, float valueEnd) =>
			new AnimationCurve (new Keyframe (timeStart, valueStart), new Keyframe (timeEnd, valueEnd));

		public float Evaluate (float time) {
			if (keys.Length == 0) {
				return 0f;
			}
			int next = Array.FindIndex (keys, k => k.time >= time);
			if (next <= 0) {
				return next == 0 ? keys [0].value : keys [keys.Length - 1].value;
			}
			Keyframe a = keys [next - 1], b = keys [next];
			return a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time);
		}
	}

	public static class Time {
		public static float deltaTime { get; internal set; }
	}

	public static class Input {
		/// <summary>Set by the host, in screen units, which Camera.main maps one to one to the world.</summary>
		public static Vector3 mousePosition;
	}

	public class Camera {
		public static Camera main { get; } = new Camera ();

		public Vector3 ScreenToWorldPoint (Vector3 position) => position;
	}

	public static class Debug {
		public static void Log (object message) => Engine.Print ("[log] " + message);
	}

	public static class Random {
		static readonly System.Random random = new System.Random ();

		public static int Range (int minInclusive, int maxExclusive) => random.Next (minInclusive, maxExclusive);
		/// <summary>
		/// NextDouble stays below 1, so this stub never returns maxInclusive; Unity's float Range
		/// can return either end.
		/// </summary>
		public static float Range (float minInclusive, float maxInclusive) => minInclusive + (float)random.NextDouble () * (maxInclusive - minInclusive);
	}

	public static class Application {
		public static string dataPath = Path.GetFullPath ("Assets");
		public static string streamingAssetsPath => Path.Combine (dataPath, "StreamingAssets");
	}

	public static class PlayerPrefs {
		static readonly Dictionary<string, string> values = new Dictionary<string, string> ();
		static string file;

		/// <summary>The host's part: the file that Save writes; setting it reads back what was saved there.</summary>
		public static string path {
			get => file;
			set {
				file = value;
				values.Clear ();
				foreach (string line in File.Exists (value) ? File.ReadAllLines (value) : new string[0]) {
					int split = line.IndexOf ('=');
					values [line.Substring (0, split)] = line.Substring (split + 1);
				}
			}
		}

		public static string GetString (string key, string defaultValue) => values.TryGetValue (key, out string value) ? value : defaultValue;

		public static void SetString (string key, string value) => values [key] = value;

		/// <summary>
		/// This stub writes only when Save is called and only once the host has set a path; Unity
		/// also saves by itself when the application quits.
		/// </summary>
		public static void Save () {
			if (file != null) {
				File.WriteAllLines (file, values.Select (p => p.Key + "=" + p.Value));
			}
		}
	}

	[AttributeUsage (AttributeTargets.Field)]
	public sealed class HeaderAttribute : Attribute {
		public HeaderAttribute (string header) { }
	}

	[AttributeUsage (AttributeTargets.Field)]
	public sealed class TooltipAttribute : Attribute {
		public TooltipAttribute (string tooltip) { }
	}

	[AttributeUsage (AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage (AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }

	[AttributeUsage (AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute {
		public readonly Type type;

		public RequireComponent (Type requiredComponent) => type = requiredComponent;
	}
}
