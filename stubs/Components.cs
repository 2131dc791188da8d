// Stand-in for Unity's sound, particle, sprite, line and UI components (UnityEngine, UnityEngine.UI,
// UnityEngine.Audio). Nothing is rendered or heard: what would play prints one line, and what
// would be drawn is kept for the host to read. Not Unity: only the members that the game calls.
using System;

namespace UnityEngine {

	public class AudioClip : Object {
		public float length;
	}

	public class AudioSource : Component {
		public AudioClip clip;
		public float pitch = 1f;

		public void Play () => Engine.Print ("[sound] " + clip?.name);

		public void PlayOneShot (AudioClip oneShot) => Engine.Print ("[sound] " + oneShot?.name);
	}

	public class ParticleSystem : Component {
		public void Play () => Engine.Print ("[particles] " + name);
	}

	public class Sprite : Object { }

	public class SpriteRenderer : Component {
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class LineRenderer : Component {
		Vector3[] positions = new Vector3[2];

		public void SetVertexCount (int count) => Array.Resize (ref positions, count);

		public void SetPosition (int index, Vector3 position) => positions [index] = position;

		public Vector3 GetPosition (int index) => positions [index];
	}

	public class CanvasRenderer : Component {
		float alpha = 1f;

		public float GetAlpha () => alpha;

		// A fade prints where it ends, fully shown or hidden.
		public void SetAlpha (float value) {
			if (value != alpha && (value == 0f || value == 1f)) {
				Engine.Print ("[fade] " + name + (value == 1f ? " shown" : " hidden"));
			}
			alpha = value;
		}
	}

	public static class Gizmos {
		public static Color color;

		public static void DrawLine (Vector3 from, Vector3 to) { }
	}
}

namespace UnityEngine.UI {

	[RequireComponent (typeof (CanvasRenderer))]
	public class Image : MonoBehaviour {
		public Color color = Color.white;
		public bool raycastTarget = true;
		public float fillAmount = 1f;
	}

	[RequireComponent (typeof (CanvasRenderer))]
	public class Text : MonoBehaviour {
		public string text;
	}

	public class Button : MonoBehaviour {
		public bool interactable = true;
	}
}

namespace UnityEngine.Audio {

	public class AudioMixerSnapshot : Object {
		public void TransitionTo (float timeToReach) => Engine.Print ("[mixer] " + name);
	}
}
