/*
 * Builds an Android ACTION_SEND intent of type image/png that carries the text and a file URI for
 * the named image under the streaming-assets folder. It wraps that intent in a chooser titled
 * Share and starts the chooser from Unity's current activity.
 */
using UnityEngine;

/// <summary>
/// Opens Android's share sheet with a text and one of the game's images in StreamingAssets.
/// </summary>
public static class ShareHelper {

	public static void ShareImagePath (string text, string imageName) {

		string imagePath = System.IO.Path.Combine (Application.streamingAssetsPath, imageName);

		AndroidJavaClass intentClass = new AndroidJavaClass ("android.content.Intent");
		AndroidJavaObject intent = new AndroidJavaObject ("android.content.Intent");

		// setAction, setType and putExtra return the Intent itself, so each call is typed as
		// returning an object.
		intent.Call<AndroidJavaObject> ("setAction", intentClass.GetStatic<string> ("ACTION_SEND"));
		intent.Call<AndroidJavaObject> ("setType", "image/png");
		intent.Call<AndroidJavaObject> ("putExtra", intentClass.GetStatic<string> ("EXTRA_TEXT"), text);

		AndroidJavaObject uri = new AndroidJavaClass ("android.net.Uri").CallStatic<AndroidJavaObject> ("parse", "file://" + imagePath);
		intent.Call<AndroidJavaObject> ("putExtra", intentClass.GetStatic<string> ("EXTRA_STREAM"), uri);

		AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject> ("createChooser", intent, "Share");
		AndroidJavaObject activity = new AndroidJavaClass ("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject> ("currentActivity");

		activity.Call ("startActivity", chooser);
	}
}
