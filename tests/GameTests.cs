// One short test a job of shared/DESIGN.md, through the example's level builder, commands and
// step; then the rules and branches that the jobs rest on.
using System;
using System.IO;
using System.Linq;
using Billing;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

public class GameTests {
	/// <summary>
	/// Takes everything written to the console, Debug.Log lines included, so sounds, triggers,
	/// purchases and reports can be checked as text.
	/// </summary>
	readonly StringWriter output = new StringWriter ();

	// PlayerPrefs and the engine's other static state start afresh in each test.
	public GameTests () {
		PlayerPrefs.values.Clear ();
		Time.timeScale = 1f;
		AudioListener.volume = 1f;
		// Null makes Social.Active fall back to a new signed-out platform on its next read, so no
		// earlier sign-in or reported score carries over.
		Social.Active = null;
		Store.answersPaid = false;
		// GameObject.live is not cleared here; Program.Load empties it, so every test loads a
		// level before finding objects.
		Console.SetOut (output);
	}

	static GameObject Find (string name) {
		return Program.Find (name);
	}

	static void Run (params string[] lines) {
		foreach (string line in lines) {
			Program.Run (line);
		}
	}

	[Fact]
	public void FishFlySidewaysThenSplashBelowSevenAndGo () {
		Program.Load (2);
		Run ("step 80");
		Assert.Null (Find ("SalmonLeft"));
		Assert.Null (Find ("SalmonRight"));
		GameObject[] splashes = GameObject.live.Where (go => go.name == "splashEffect(Clone)").ToArray ();
		Assert.Equal (2, splashes.Length);
		Assert.InRange (splashes [0].transform.position.x, -1f, 0f);
		Assert.InRange (splashes [1].transform.position.x, 0f, 1f);
		foreach (GameObject splash in splashes) {
			Assert.InRange (splash.transform.position.y, -7.3f + 4.5f, -7f + 4.5f);
			// -0.7071 is sin(-45°), the x part AngleAxis gives a -90 degree turn about x, as it
			// halves the angle; three decimals are compared.
			Assert.Equal (-0.7071f, splash.transform.rotation.x, 3);
		}
		Assert.Contains ("play splashSound", output.ToString ());
	}

	[Fact]
	public void KnockedFishSpinUpwardAndHideTheirFastChild () {
		Program.Load (2);
		// Each "name field value" line goes through Program's Click, which sets the public field
		// by reflection, converting "true" to a bool.
		Run ("SalmonLeft isFast true", "SalmonLeft deadRotate true", "SalmonRight isFast true", "SalmonRight deadRotate true", "step 10");
		Transform left = Find ("SalmonLeft").transform, right = Find ("SalmonRight").transform;
		Assert.True (left.position.y > 1f && left.position.x > -10f);
		Assert.True (right.position.y > 1f && right.position.x < 10f);
		// GetChild follows the order AddSalmon parented them in, so child 1 of SalmonLeft is
		// SalmonLeft1.
		Assert.False (left.GetChild (1).gameObject.activeSelf);
		Assert.True (left.GetChild (2).gameObject.activeSelf);
		Assert.False (right.GetChild (2).gameObject.activeSelf);
		Assert.True (right.GetChild (1).gameObject.activeSelf);
	}

	[Fact]
	public void ComplimentSlowMotionEndsAfterPointNineSecondsAndNotBefore () {
		Program.Load (2);
		// Step counts 0.02 per step whatever timeScale is: 44 steps are 0.88 s, still slowed, and
		// 2 more reach 0.92 s, past 0.9.
		Run ("Time timeScale 0.3", "SalmonLeft complimentSalmon true", "step 44");
		Assert.Equal (0.3f, Time.timeScale);
		Run ("step 2");
		Assert.Equal (1f, Time.timeScale);
	}

	[Fact]
	public void TheTitleStartsARound () {
		Program.Load (1);
		Run ("UI animateTitle");
		Assert.Matches ("play hit1.*\n.*play playSound.*\n.*titleAnimator: trigger TitleTrigger", output.ToString ());
		Assert.False (Find ("tapUI").activeSelf);
		Assert.False (Find ("settingsButton").activeSelf);
		Run ("Title titleStartGame");
		Assert.Equal (2, Application.loadedLevel);
		Assert.NotNull (Find ("SalmonLeft"));
	}

	[Fact]
	public void SelectingABearShowsItsLockAndTheChoiceIsRestored () {
		Program.Load (1);
		Run ("polarBear actionState 3", "UI bearSelected 1");
		Assert.True (Find ("polarBear").activeSelf);
		Assert.False (Find ("brownBear").activeSelf);
		Assert.Equal (0, Find ("polarBear").GetComponent<BearScript> ().actionState);
		Assert.Equal (-20f, Find ("selectionHighlight").transform.localPosition.x);
		Assert.True (Find ("lockTextObject").activeSelf);
		Assert.True (Find ("lockImage").activeSelf);
		Assert.False (Find ("priceText").activeSelf);
		Assert.Equal ("score 20 pts", Find ("lockText").GetComponent<Text> ().text);
		// A locked bear with no price shown makes animateTitle neither start the round nor ask the
		// store.
		Run ("UI animateTitle");
		Assert.DoesNotContain ("TitleTrigger", output.ToString ());
		Assert.DoesNotContain ("purchase", output.ToString ());

		PlayerPrefs.SetInt ("PandaUnlock", 1);
		Run ("UI bearSelected 2");
		// Load rebuilds every object, starting each bear hidden, but keeps PlayerPrefs, so the
		// active pandaBear and hidden lock come from the saved unlock and choice.
		Program.Load (1);
		Assert.True (Find ("pandaBear").activeSelf);
		Assert.False (Find ("lockTextObject").activeSelf);
	}

	[Fact]
	public void ABearOutsideZeroToSevenIsIgnored () {
		Program.Load (1);
		// 8 and -1 must leave bear 2 chosen: the highlight stays at 125 and the purchase asked is
		// PandaUnlock.
		Run ("UI bearSelected 2", "UI bearSelected 8", "UI bearSelected -1", "UI animateTitle");
		Assert.True (Find ("pandaBear").activeSelf);
		Assert.Equal (125f, Find ("selectionHighlight").transform.localPosition.x);
		Assert.Contains ("Store: purchase PandaUnlock", output.ToString ());
	}

	[Fact]
	public void AnUnpaidPurchaseLeavesTheBearLockedWithItsButtonWorking () {
		Program.Load (1);
		Run ("UI bearSelected 2");
		Assert.Equal ("or score 50 pts", Find ("lockText").GetComponent<Text> ().text);
		Assert.True (Find ("priceText").activeSelf);
		// The store answers unpaid unless answersPaid is set, so no key is saved, yet purchaseBear
		// enables the play button again and sets the lock white.
		Run ("UI animateTitle");
		Assert.Contains ("Store: purchase PandaUnlock answered unpaid", output.ToString ());
		Assert.Equal (0, PlayerPrefs.GetInt ("PandaUnlock", 0));
		Assert.True (Find ("lockTextObject").activeSelf);
		Assert.True (Find ("playButton").GetComponent<Button> ().enabled);
		// The lock object's own Image is the one coloured, as GetComponentInChildren looks at the
		// object itself before its children.
		Assert.Equal (1f, Find ("lockTextObject").GetComponent<Image> ().color.g);
		Assert.DoesNotContain ("TitleTrigger", output.ToString ());
	}

	[Fact]
	public void APaidPurchaseSavesTheKeyAndMakesTheBearPlayable () {
		Store.answersPaid = true;
		Program.Load (1);
		// With the store answering paid, purchaseBear saves BoxingUnlock and activates bear 3,
		// saved as SelectedBear; a second animateTitle then starts the round.
		Run ("UI bearSelected 3", "UI animateTitle");
		Assert.Equal (1, PlayerPrefs.GetInt ("BoxingUnlock", 0));
		Assert.Equal (3, PlayerPrefs.GetInt ("SelectedBear", 0));
		Assert.False (Find ("lockTextObject").activeSelf);
		Run ("UI animateTitle");
		Assert.Contains ("TitleTrigger", output.ToString ());
	}

	[Fact]
	public void ResultsSaveTheBestUnlockBearsAndShowTheNoAdsButtonOnce () {
		PlayerPrefs.SetInt ("ShowAdButton", 1);
		Program.Load (2);
		// the score button sits 40 above its row, which is not at the origin
		Transform scoreButton = Find ("highScoreButton").transform;
		Find ("botButs").transform.localPosition = new Vector3 (0f, -300f, 0f);
		// The parent setter keeps localPosition, so it is set after parenting and the expected
		// -210 and 210 are x values relative to the row.
		scoreButton.parent = Find ("botButs").transform;
		scoreButton.localPosition = new Vector3 (0f, 40f, 0f);
		Run ("UI showUIButtons 57");
		// 57 passes the 20 and 50 that bears 1 and 2 ask for in their lock texts but not what bear
		// 3 needs, and ShowAdButton goes from 1 to 0 as the no-ads button shows.
		Assert.True (Find ("replayButton").activeSelf);
		Assert.Equal ("BEST 57", Find ("bestScore").GetComponent<Text> ().text);
		Assert.Equal (1, PlayerPrefs.GetInt ("PolarUnlock", 0));
		Assert.Equal (1, PlayerPrefs.GetInt ("PandaUnlock", 0));
		Assert.Equal (0, PlayerPrefs.GetInt ("BoxingUnlock", 0));
		Assert.Equal ("Panda Bear Unlocked!", Find ("complimentText").GetComponent<Text> ().text);
		Assert.True (Find ("noAdsButton").activeSelf);
		Assert.Equal (new Vector3 (-210f, 40f, 0f), scoreButton.localPosition);
		Assert.Equal (new Vector3 (210f, 40f, 0f), Find ("soundButton").transform.localPosition);
		Assert.Equal (0, PlayerPrefs.GetInt ("ShowAdButton", 1));
		// Signed out, the score goes to a platform that prints nothing, so the leaderboard id must
		// not appear.
		Assert.DoesNotContain ("LEADERBOARD_ID", output.ToString ());

		Run ("UI showUIButtons 30");
		Assert.Equal ("BEST 57", Find ("bestScore").GetComponent<Text> ().text);
	}

	[Fact]
	public void ANewBestOf120WhileSignedInReportsAllButThe150Achievement () {
		Program.Load (2);
		// Sign-in activates a platform that keeps reported scores and progress and prints them
		// when its UIs open, so the output lists what showUIButtons 120 reported.
		Run ("UI ClickSignInButton", "UI showUIButtons 120", "UI ShowAchievements", "UI ShowSocialLeaderboard");
		string shown = output.ToString ();
		foreach (int points in new[] { 10, 20, 50, 100 }) {
			Assert.Contains ("ACHIEVEMENT_ID_" + points + " 100%", shown);
		}
		Assert.DoesNotContain ("ACHIEVEMENT_ID_150", shown);
		Assert.Contains ("LEADERBOARD_ID 120", shown);
	}

	[Fact]
	public void EverySixthCountedRoundShowsTheInterstitial () {
		Program.Load (2);
		for (int round = 1; round <= 6; round++) {
			Assert.DoesNotContain ("Interstitial", output.ToString ());
			Run ("scoreUIText text 12", "UI replayGame");
		}
		Assert.Contains ("Interstitial YOUR_AD_UNIT_ID showed", output.ToString ());
		Assert.Equal (1, PlayerPrefs.GetInt ("AdPlayCount", 0));
		Assert.Equal (1, PlayerPrefs.GetInt ("ShowAdButton", 0));
		Assert.Equal (2, Application.loadedLevel);
		Run ("UI goTitleScreen");
		Assert.Equal (1, Application.loadedLevel);
	}

	[Fact]
	public void ARoundOfFourOrAPaidNoAdsIsNotCounted () {
		Program.Load (2);
		Run ("scoreUIText text 4", "UI replayGame");
		Assert.Equal (0, PlayerPrefs.GetInt ("AdPlayCount", 0));
		PlayerPrefs.SetInt ("PaidNoAds", 1);
		Run ("scoreUIText text 12", "UI replayGame");
		Assert.Equal (0, PlayerPrefs.GetInt ("AdPlayCount", 0));
	}

	[Fact]
	public void SoundTurnedOffStaysOffOnTheNextLevel () {
		Program.Load (1);
		// AudioListener.volume is static and Load leaves it alone, so the mute crosses into level
		// 2; Load names sprite assets after their UIManager fields.
		Run ("UI turnOffOnSound", "Title titleStartGame");
		Assert.Equal (0f, AudioListener.volume);
		// Load gives the rebuilt soundImage no sprite, so soundOff must be set during the new
		// level's Awake or Start.
		Assert.Equal ("soundOff", Find ("soundImage").GetComponent<Image> ().sprite.name);
		Run ("UI turnOffOnSound");
		Assert.Equal (1f, AudioListener.volume);
		Assert.Equal ("soundOn", Find ("soundImage").GetComponent<Image> ().sprite.name);
	}

	[Fact]
	public void SettingsCloseTheBearsSignInAndCredits () {
		Program.Load (1);
		Run ("UI showBears", "UI showSignIn 0", "UI pressedSettingsButton");
		Assert.True (Find ("settingsGroupButtons").activeSelf);
		Assert.False (Find ("bearsButtons").activeSelf);
		Assert.False (Find ("signInWindow").activeSelf);
		Run ("UI openCloseCredits");
		Assert.True (Find ("creditsWindow").activeSelf);
		Assert.False (Find ("replayButton").activeSelf);
		Run ("UI pressedSettingsButton", "UI playButtonsSound");
		Assert.False (Find ("settingsGroupButtons").activeSelf);
		Assert.False (Find ("creditsWindow").activeSelf);
		Assert.True (Find ("replayButton").activeSelf);
		Assert.Contains ("play buttonSound", output.ToString ());
	}

	[Fact]
	public void SigningInOpensTheBoardWithTheStoredBest () {
		Program.Load (2);
		Run ("UI showUIButtons 57", "UI showSignIn 0");
		Assert.True (Find ("signInWindow").activeSelf);
		// Sign-in succeeds at once, so the window closes and the board, picked by showSignIn 0,
		// shows the 57 stored before sign-in.
		Run ("UI ClickSignInButton");
		Assert.False (Find ("signInWindow").activeSelf);
		Assert.Contains ("Leaderboards: LEADERBOARD_ID 57", output.ToString ());
		Assert.DoesNotContain ("Achievements", output.ToString ());
	}

	[Fact]
	public void SigningInFromTheAchievementButtonOpensAchievements () {
		Program.Load (1);
		Run ("UI showSignIn 1", "UI ClickSignInButton");
		Assert.Contains ("Achievements: ", output.ToString ());
		Assert.DoesNotContain ("Leaderboards", output.ToString ());
	}

	[Fact]
	public void AFailedSignInDoesNothing () {
		Program.Load (1);
		Run ("UI showSignIn 0");
		// Calls the callback with false directly, since the sign-in used here always succeeds.
		Find ("UI").SendMessage ("ProcessAuthentication", false);
		Assert.DoesNotContain ("Leaderboards", output.ToString ());
		Assert.DoesNotContain ("Achievements", output.ToString ());
	}

	[Fact]
	public void SharingSendsTheLastScore () {
		Program.Load (2);
		// startActivity prints the intent's class and recorded calls; ACTION_SEND appears by name
		// because GetStatic returns the field's full name as a string.
		Run ("UI showUIButtons 57", "UI openNativeShareWindow");
		Assert.Matches ("startActivity: android.content.Intent setAction\\(android.content.Intent.ACTION_SEND\\).*EXTRA_TEXT, I just got 57 smacks", output.ToString ());
	}

	[Fact]
	public void ALevelStartShowsAchievementsOnTheTitleAndSlowsTheParticles () {
		Program.Load (1);
		// achievementButton starts hidden by Load, so level 1 must show it and level 2 must leave
		// it hidden.
		Assert.True (Find ("achievementButton").activeSelf);
		// Three systems: psBackground's own, then the two children Load adds, as
		// GetComponentsInChildren includes the object itself.
		ParticleSystem[] systems = Find ("psBackground").GetComponentsInChildren<ParticleSystem> ();
		Assert.Equal (3, systems.Length);
		Assert.All (systems, system => Assert.Equal (0.65f, system.playbackSpeed));
		Program.Load (2);
		Assert.False (Find ("achievementButton").activeSelf);
	}
}
