using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game with a new prefs file and plays it through the example's scenes and
/// host as a player would: mouse drags on the dial, button presses and frames.
/// </summary>
public class GameTests : IDisposable {

	/// <summary>
	/// GetTempFileName creates a new empty file, so each test starts with no saved progress;
	/// Dispose deletes the file.
	/// </summary>
	readonly string prefs = Path.GetTempFileName ();
	/// <summary>
	/// Keeps everything printed since the constructor ran, so a Contains check also matches lines
	/// printed by earlier steps of the same test.
	/// </summary>
	readonly StringWriter output = new StringWriter ();
	/// <summary>
	/// Saved before the swap so that Dispose can restore the real console.
	/// </summary>
	readonly TextWriter console = Console.Out;

	/// <summary>
	/// Output is redirected before Host.Start, so lines printed while the game starts are also
	/// captured.
	/// </summary>
	public GameTests () {
		Console.SetOut (output);
		Host.Start (prefs);
	}

	public void Dispose () {
		Console.SetOut (console);
		File.Delete (prefs);
	}

	static string Scene => SceneManager.GetActiveScene ().name;

	/// <summary>
	/// Single throws if there are no objects of type T or more than one, so a test fails at once if
	/// a scene does not hold exactly one.
	/// </summary>
	static T One<T> () => Engine.Find<T> ().Single ();

	/// <summary>
	/// First throws if no object has that name; the result is the local z rotation in degrees.
	/// </summary>
	static float Angle (string name) => Engine.Objects.First (o => o.name == name).transform.localEulerAngles.z;

	/// <summary>
	/// Returns the active scene after the press; argument goes to the button's handler, for example
	/// "5" selects level 5.
	/// </summary>
	static string After (string scene, string button, string argument = null) {
		Host.Open (scene);
		Host.Press (button, argument);
		return Scene;
	}

	[Fact]
	public void DraggingTheHandsToEightSolvesAndRecordsTheLevel () {
		Host.Open ("Level1");
		Host.Wait (1f);
		Host.Drag (-90f);
		Assert.True (One<Clock> ().IsComplete);
		Assert.Equal (GameStates.Solved, One<LevelController> ().LevelState);
		// The move from Solved to EndLevel happens within half a second of waiting, and the level
		// is then recorded as complete.
		Host.Wait (0.5f);
		Assert.Equal (GameStates.EndLevel, One<LevelController> ().LevelState);
		Assert.True (Preferences.Instance.GetLevelCompletionStatus (1));
		Assert.Contains ("[sound] ripple", output.ToString ());
		Assert.Contains ("[particles] LevelEndPFX", output.ToString ());
	}

	[Fact]
	public void AHandTurnedOffEightStopsTheSpinAndShowsTheNotCompleteEffect () {
		Host.Open ("Level1");
		// A level in DevMode is never solved, so its dial stays free after the clock completes.
		Scenes.Set (One<LevelController> (), "DevMode", true);
		Host.Drag (-90f);
		Assert.True (One<Clock> ().IsComplete);
		// While the clock is complete the face has turned away from 0.
		Assert.NotEqual (0f, Angle ("ClockFace"));
		Host.Drag (-45f);
		Assert.False (One<Clock> ().IsComplete);
		// Breaking the solution puts the face back to exactly 0.
		Assert.Equal (0f, Angle ("ClockFace"));
		Assert.Contains ("[sound] clock-not-complete", output.ToString ());
	}

	[Fact]
	public void ResetPutsTheHandsBackAndAClockThatStartsSolvedKeepsSpinning () {
		Host.Open ("Level1");
		Host.Drag (-45f);
		// BigHand starts at 90 degrees, and a quarter-step drag of -45 turns it back by one step
		// to 45.
		Assert.Equal (45f, Angle ("BigHand"));
		Host.Press ("ResetLevel");
		// 0.6 s is enough for the reset's move back to 90 to finish.
		Host.Wait (0.6f);
		Assert.Equal (90f, Angle ("BigHand"));

		Host.Load ("Level2");
		// Setting both start values to 8 makes the clock start in its solved position when the
		// level is reset.
		Scenes.Set (One<Clock> (), "BigHandStart", 8);
		Scenes.Set (One<Clock> (), "MediumHandStart", 8);
		Host.Wait (Host.Frame);
		Host.Press ("ResetLevel");
		// Read right after the press, so the comparison after 0.6 s shows the face kept turning.
		float faceAngle = Angle ("ClockFace");
		Host.Wait (0.6f);
		Assert.True (One<Clock> ().IsComplete);
		Assert.NotEqual (faceAngle, Angle ("ClockFace"));

		// A drag that ticks while the reset's move is still running ends the hand on its step.
		Host.Open ("Level1");
		Host.Drag (-45f);
		Host.Press ("ResetLevel");
		Host.Drag (-45f);
		// 90 after the reset, then -45 from the drag, gives 45 rather than a point partway through
		// the move.
		Assert.Equal (45f, Angle ("BigHand"));
	}

	[Fact]
	public void NextLevelGoesToTheNextLevelTheLockedSetsUnlockScreenOrCongratulations () {
		Assert.Equal ("Level2", After ("Level1", "NextLevel"));
		// Level8 is the last level of the first set, and set two is still locked here.
		Assert.Equal ("UnlockLevelSet2Screen", After ("Level8", "NextLevel"));
		for (int level = 1; level <= 24; level++) {
			Preferences.Instance.SetLevelComplete (level);
		}
		// With all 24 levels complete, NextLevel from Level8 goes to Congratulations even though
		// set two was never unlocked.
		Assert.Equal ("Congratulations", After ("Level8", "NextLevel"));
	}

	[Fact]
	public void QuitGoesToTheLevelSelectOfTheLevelsSet () {
		// Level10 falls in levels 9 to 16, the second set.
		Assert.Equal ("LevelSelect2", After ("Level10", "Quit"));
	}

	[Fact]
	public void ShareHandsTheLevelsTextAndThumbnailToTheShareIntent () {
		Host.Open ("Level1");
		Host.Press ("Share");
		string shared = output.ToString ();
		Assert.Contains ("[android] startActivity", shared);
		Assert.Contains (One<LevelController> ().ShareText, shared);
		Assert.Contains ("StreamingAssets/Thumb.png", shared);
	}

	[Fact]
	public void LevelSelectShowsCompletedLevelsAndMovesBetweenSets () {
		Preferences.Instance.SetLevelComplete (3);
		Host.Open ("LevelSelect1");
		// CompleteLevels names the buttons shown as complete, here only level 3's.
		Assert.Equal ("Level3Button", Host.CompleteLevels ());
		Assert.Equal ("Level5", After ("LevelSelect1", "OnLevelSelectButtonPressed", "5"));
		Assert.Equal ("UnlockLevelSet2Screen", After ("LevelSelect1", "OnNextSetButtonPressed"));
		Preferences.Instance.IsSetTwoUnlocked = true;
		Assert.Equal ("LevelSelect2", After ("LevelSelect1", "OnNextSetButtonPressed"));
		Assert.Equal ("UnlockLevelSet3Screen", After ("LevelSelect2", "OnNextSetButtonPressed"));
		// NextSet from the third and last set goes back to Title.
		Assert.Equal ("Title", After ("LevelSelect3", "OnNextSetButtonPressed"));
		Assert.Equal ("LevelSelect1", After ("LevelSelect2", "OnPreviousSetButtonPressed"));
		Assert.Equal ("Title", After ("LevelSelect2", "OnExitToMainMenuButtonPressed"));
	}

	[Fact]
	public void UnlockScreenUnlocksItsSetOnlyForAFinishedAdOrAShare () {
		Host.Open ("UnlockLevelSet2Screen");
		// No ad was set up, so none is ready: the wait panel shows first, and after 5 s the failed
		// panel replaces it.
		Host.Press ("OnWatchAdPressed");
		Assert.Equal ("PleaseWaitMessagePanel", Host.Shown ());
		Host.Wait (5f);
		Assert.Equal ("FailedMessagePanel", Host.Shown ());
		Host.Press ("OnGoBackPressed");
		Assert.Equal ("StartMessagePanel", Host.Shown ());
		foreach (ShowResult result in new[] { ShowResult.Skipped, ShowResult.Failed }) {
			// Show removes the readiness it uses, so each SetUpForTest covers exactly one press.
			Advertisement.SetUpForTest ("rewardedVideo", result);
			Host.Press ("OnWatchAdPressed");
			Assert.Equal ("FailedMessagePanel", Host.Shown ());
		}
		// Neither a skipped nor a failed ad unlocks the set.
		Assert.False (Preferences.Instance.IsSetTwoUnlocked);
		Advertisement.SetUpForTest ("rewardedVideo", ShowResult.Finished);
		Host.Press ("OnWatchAdPressed");
		Assert.Equal ("LevelSelect2", Scene);
		Assert.True (Preferences.Instance.IsSetTwoUnlocked);

		Host.Open ("UnlockLevelSet3Screen");
		Host.Press ("OnSharePressed");
		Assert.Equal ("ThankyouPanel", Host.Shown ());
		Host.Wait (1f);
		// The continue button appears on the thank-you panel only after a second has passed.
		Assert.Equal ("ThankyouPanel ContinueButton", Host.Shown ());
		Host.Press ("OnContinuePressed");
		Assert.Equal ("LevelSelect3", Scene);
		Assert.True (Preferences.Instance.IsSetThreeUnlocked);
		// Declining on set three's unlock screen goes back to set two's level select.
		Assert.Equal ("LevelSelect2", After ("UnlockLevelSet3Screen", "OnNotNowPressed"));
	}

	[Fact]
	public void CongratulationsSharesTheBannerAndContinuesToTitle () {
		Host.Open ("Congratulations");
		Host.Press ("OnSharePressed");
		Assert.Contains ("StreamingAssets/TickitMasterBanner.png", output.ToString ());
		Host.Press ("OnContinuePressed");
		Assert.Equal ("Title", Scene);
	}

	[Fact]
	public void TheCookiesNoticeShowsUntilGotItIsPressedAndNotAfterARestart () {
		// A new prefs file opens on the cookies notice.
		Assert.Equal ("Cookies", Scene);
		Host.Press ("OnGotItClicked");
		Assert.Equal ("Title", Scene);
		// Starting again on the same file shows that dismissing the notice was saved there.
		Host.Start (prefs);
		Assert.Equal ("Title", Scene);
	}

	[Fact]
	public void SoundOffSilencesTheButtonsAndPicksTheSoundOffSnapshot () {
		Host.Open ("LevelSelect1");
		Host.Press ("PlayPositiveButtonSFX");
		// Turned off between the two presses, so only the first one plays a sound.
		Preferences.Instance.Sound = false;
		Host.Press ("PlayNegativeButtonSFX");
		Host.Open ("Level1");
		string played = output.ToString ();
		Assert.Contains ("[sound] positive-button", played);
		Assert.DoesNotContain ("negative-button", played);
		// Opening a level with sound off picks the SoundOff mixer snapshot and never SoundOn.
		Assert.Contains ("[mixer] SoundOff", played);
		Assert.DoesNotContain ("[mixer] SoundOn", played);
	}

	[Fact]
	public void ProgressIsReadBackFromThePrefsFileAfterARestart () {
		Preferences.Instance.SetLevelComplete (2);
		// Unsaved, so the restart must bring level 2 back from the file.
		PlayerPrefs.SetString ("LevelCompletionStatus1", "000000000");
		// Level 2 shows as complete only if SetLevelComplete has already written it to the file.
		Host.Start (prefs);
		Host.Open ("LevelSelect1");
		Assert.Equal ("Level2Button", Host.CompleteLevels ());
	}

	[Fact]
	public void TheDecorationLineRunsFromTheTickSourceToTheClockAndTheBezierFromP0ToP3 () {
		Host.Open ("Level1");
		DecorationLine line = One<DecorationLine> ();
		Assert.Equal (GameObject.FindGameObjectWithTag ("TickSource").transform.position, line.GetComponent<LineRenderer> ().GetPosition (0));
		Assert.Equal (GameObject.FindGameObjectWithTag ("Clock").transform.position, line.GetComponent<LineRenderer> ().GetPosition (1));
		Assert.Equal ("Node", line.StartSprite.sprite.name);
		Assert.Equal ("Chevron", line.EndSprite.sprite.name);
		CubicBezier bezier = One<CubicBezier> ();
		Assert.Equal (bezier.P0.position, bezier.line.GetPosition (0));
		// The last point has index lineSegments - 1, so the curve ends exactly on P3.
		Assert.Equal (bezier.P3.position, bezier.line.GetPosition (bezier.lineSegments - 1));
	}

	[Fact]
	public void LevelsMapToTheirSetAndAllTwentyFourMustBeComplete () {
		// These are the first and last levels on each side of the set borders, levels 8/9 and
		// 16/17.
		int[] edges = { 8, 9, 16, 17 };
		foreach (int level in edges) {
			Preferences.Instance.SetLevelComplete (level);
		}
		// GetLevelCompletionStatus is used directly as the filter, and only these four levels pass
		// it.
		Assert.Equal (edges, Enumerable.Range (1, 24).Where (Preferences.Instance.GetLevelCompletionStatus));
		for (int level = 1; level < 24; level++) {
			Preferences.Instance.SetLevelComplete (level);
		}
		// Levels 1 to 23 are not enough; level 24 must also be complete.
		Assert.False (Preferences.Instance.AreAllLevelsComplete ());
		Preferences.Instance.SetLevelComplete (24);
		Assert.True (Preferences.Instance.AreAllLevelsComplete ());
	}

	[Fact]
	public void ADragSnapsToTheNearestPointAndTicksOncePerStep () {
		Host.Open ("Level1");
		// -20 stays nearer to 0 than to 315, so the dial returns to 0 and the hand does not tick.
		Host.Drag (-20f);
		Assert.Equal (0f, Angle ("Dial"));
		Assert.Equal (90f, Angle ("BigHand"));
		Host.Drag (-30f);
		Assert.Equal (315f, Angle ("Dial"));
		Assert.Equal (45f, Angle ("BigHand"));
		// From 315, +100 snaps the dial to 45, two steps forward, so the hand goes from 45 to 135
		// while SmallHand stays at 0.
		Host.Drag (100f);
		Assert.Equal (45f, Angle ("Dial"));
		Assert.Equal (135f, Angle ("BigHand"));
		Assert.Equal (0f, Angle ("SmallHand"));

		// A dial away from the origin turns with the mouse.
		Host.Open ("Level1");
		One<MouseRotation> ().transform.position = new Vector3 (0f, 2f);
		Host.Drag (-45f);
		Assert.Equal (315f, Angle ("Dial"));

		// Just past 0 with no snap point at 360, the nearest point is 0, and nothing ticks.
		Host.Open ("Level1");
		Scenes.Set (One<MouseRotation> (), "_snapPoints", new[] { 0f, 90f, 180f, 270f });
		Host.Drag (-10f);
		Assert.Equal (0f, Angle ("Dial"));
		Assert.Equal (90f, Angle ("BigHand"));

		// A dial a hair short of a step still ticks once for a one-step turn.
		Host.Open ("Level1");
		One<MouseRotation> ().transform.localRotation = Quaternion.Euler (0f, 0f, 89.999f);
		Host.Drag (-45f);
		// 90 - 45 = 45: exactly one tick, even though the dial began just short of 90.
		Assert.Equal (45f, Angle ("BigHand"));
	}
}
