using System;
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Shows a rewarded ad through Unity Ads and reports how it ended through one of three callbacks.
/// </summary>
public class RewardedAdScreenController : MonoBehaviour {

	[Header ("Properties")]
	public string placementID = "rewardedVideo";

	public static bool IsReady (string placementId) {

		return Advertisement.IsReady (placementId);
	}

	public static void ShowAd (string placementId, Action onFinished, Action onSkipped, Action onFailed) {

		ShowOptions options = new ShowOptions ();

		// Only a finished ad earns the reward.
		options.resultCallback = result => {

			switch (result) {

			case ShowResult.Finished:

				onFinished ();

				break;

			case ShowResult.Skipped:

				onSkipped ();

				break;

			default:

				onFailed ();

				break;
			}
		};

		Advertisement.Show (placementId, options);
	}
}
