// Stand-ins for outside services: Unity Ads (UnityEngine.Advertisements), where no ad is ever ready
// unless a test's own call sets one up, and Unity's bridge to Android's Java classes (UnityEngine:
// AndroidJavaClass, AndroidJavaObject), which starts nothing: it keeps the calls made on each Java
// object and prints the intent that startActivity would start. Not the real services.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Advertisements {

	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions {
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement {
		static readonly Dictionary<string, ShowResult> ready = new Dictionary<string, ShowResult> ();

		/// <summary>For a test's own call only: the next ad of this placement is ready and ends with result.</summary>
		public static void SetUpForTest (string placementId, ShowResult result) => ready [placementId] = result;

		public static bool IsReady (string placementId) => ready.ContainsKey (placementId);

		public static void Show (string placementId, ShowOptions showOptions) {
			ShowResult result = ready.Remove (placementId, out ShowResult set) ? set : ShowResult.Failed;
			Engine.Print ("[ads] " + placementId + ": " + result);
			showOptions?.resultCallback?.Invoke (result);
		}
	}
}

namespace UnityEngine {

	public class AndroidJavaObject {
		protected readonly string className;
		readonly List<string> calls = new List<string> ();

		public AndroidJavaObject (string className, params object[] args) {
			this.className = className;
			if (args.Length > 0) {
				calls.Add (Describe ("new", args));
			}
		}

		// Java setters such as Intent.putExtra return the object itself.
		public T Call<T> (string methodName, params object[] args) {
			Call (methodName, args);
			return this is T self ? self : default;
		}

		public void Call (string methodName, params object[] args) {
			if (methodName == "startActivity") {
				Engine.Print ("[android] startActivity " + string.Join (", ", args));
			} else {
				calls.Add (Describe (methodName, args));
			}
		}

		protected static string Describe (string methodName, object[] args) => methodName + "(" + string.Join (", ", args) + ")";

		public override string ToString () => className + (calls.Count > 0 ? " { " + string.Join (" ", calls) + " }" : "");
	}

	public class AndroidJavaClass : AndroidJavaObject {
		public AndroidJavaClass (string className) : base (className) { }

		// A static field reads as its Java name, e.g. android.content.Intent.ACTION_SEND.
		public T GetStatic<T> (string fieldName) => (T)(typeof (T) == typeof (string) ? (object)(className + "." + fieldName) : new AndroidJavaObject (className + "." + fieldName));

		public T CallStatic<T> (string methodName, params object[] args) => (T)(object)new AndroidJavaObject (className + "." + Describe (methodName, args));
	}
}
