/*
 * Runs the menus, the post-game screen and the bear picker of a Unity scene. It keeps settings and
 * progress in PlayerPrefs, reports scores and achievements through the Social API once Google Play
 * Games is activated, and shows interstitial ads. bearSelected sets canPlay and UIselectedBear,
 * which animateTitle and activateBear then read. showSignIn records which button was pressed in
 * isAchievementButton, and ProcessAuthentication reads it after ClickSignInButton signs in. For
 * ads, replayGame counts rounds in AdPlayCount, Awake loads an interstitial in level 2 once the
 * count passes 4, and replayGame shows it after the count passes 5, also setting the ShowAdButton
 * flag that showUIButtons uses up.
 */
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using GooglePlayGames;
using GoogleMobileAds.Api;


public class UIManager : MonoBehaviour
{
	/// <summary>
	/// True while the shown bear is brown or unlocked; animateTitle starts a round only when it is
	/// true and otherwise tries a purchase.
	/// </summary>
	private bool canPlay = true;
	// UI items
	public Animator titleAnimator;
	public ParticleSystem psBackground;
	public AudioClip buttonSound;

	public GameObject replayButton;
	public GameObject highScoreButton;
	public GameObject shareButton;
	public GameObject bestScore;
	public GameObject settingsButton;
	public GameObject noAdsButton;

	public GameObject soundButton;
	public GameObject soundImage;
	public GameObject creditsWindow;
	public GameObject selectBearButton;
	public GameObject settingsGroupButtons;
	public GameObject signInWindow;
	public GameObject achievementButton;
	/// <summary>
	/// Set by showSignIn so that, after sign-in, ProcessAuthentication opens achievements instead
	/// of the leaderboard and showSignIn restores the right button's tint.
	/// </summary>
	private bool isAchievementButton;
	public Sprite soundOn;
	public Sprite soundOff;

	public GameObject title;
	public GameObject tapUI;
	public GameObject topButs;
	public GameObject botButs;

	public GameObject bearsButtons;
	public GameObject brownBear;
	public GameObject polarBear;
	public GameObject pandaBear;
	public GameObject boxingBear;
	public GameObject teddyBear;
	public GameObject fighterBear;
	public GameObject superBear;
	public GameObject ninjaBear;
	public GameObject selectionHighlight;

	// sounds
	public AudioClip hit1;
	public AudioClip playSound;

	// text components
	public Text scoreUIText;
	public Text complimentText;
	public Text compGradientText;

	// unlock toast notification sounds
	public AudioClip bear1;
	public AudioClip bear2;
	public AudioClip bear3;

	// lock system items
	public GameObject lockTextObject;
	public Text lockText;
	public GameObject playImage;
	public Image lockImage;
	public Text priceText;
	/// <summary>
	/// Index into the brown..ninja order used by bearSelected; index 0, brown, needs no unlock.
	/// </summary>
	private int UIselectedBear = 0;

	private BannerView bannerView;
	private InterstitialAd interstitial;

	// ad play count
	private int playCountAd;
	/// <summary>
	/// Score of the last finished round, stored by showUIButtons and put into the share text.
	/// </summary>
	private int lastScore = 0;

	// unlock keys and lock hints per bear, indexed by bear number
	public static readonly string[] bearUnlockKeys = { "", "PolarUnlock", "PandaUnlock", "BoxingUnlock", "TeddyUnlock", "FighterUnlock", "SuperUnlock", "NinjaUnlock" };
	/// <summary>
	/// Hint shown under a locked bear; only indices 1 to 3 have text, matching the 20, 50 and 100
	/// point unlocks in showUIButtons.
	/// </summary>
	private static readonly string[] bearLockTexts = { "", "score 20 pts", "or score 50 pts", "or score 100 pts", "", "", "", "" };

	[DllImport("__Internal")]
	private static extern void iOS_ShareSimpleText(string Text);
	// Use this for initialization
	void Awake()
	{
		// Applies the saved mute state to the listener and the sound icon before anything in the
		// scene plays.
		checkSound ();

		// if not paid, make sure it has played enough to show interstitial and do it
		if (PlayerPrefs.GetInt ("PaidNoAds", 0) == 0 && PlayerPrefs.GetInt ("AdPlayCount", 0) > 4 && Application.loadedLevel == 2) {
			
			// The ad is loaded a round ahead. With the count at 5 the ad loads here, and a
			// finished round scoring above 4 raises the count to 6, so replayGame can show it.
			loadAd ();
		

		} 

		// show achievement button on the title screen
		if (Application.loadedLevel == 1) {
			achievementButton.SetActive (true);
		}
	}

	void Start()
	{
		// Restores the saved bear, but bearSelected returns at once if that bear's object is
		// already active, so canPlay then keeps its default of true.
		bearSelected(PlayerPrefs.GetInt("SelectedBear", 0));

		// slow down particle system
		psBackground.playbackSpeed = 0.65f;
		// GetComponentsInChildren also returns psBackground itself, so the root and every nested
		// system run at the same reduced speed.
		ParticleSystem[] childParticles = psBackground.GetComponentsInChildren<ParticleSystem>();
		foreach (ParticleSystem child in childParticles) {
			child.playbackSpeed = 0.65f;
		}
	}

	void ProcessAuthentication(bool success)
	{
		// Callback for Authenticate in ClickSignInButton; on failure nothing opens and the button
		// tints stay reset.
		if (success) {
			if (isAchievementButton) {
				ShowAchievements ();
			} else {
				ShowSocialLeaderboard ();
			}

		}



	}

	// Update is called once per frame
	void Update()
	{
	}

	public void ShowSocialLeaderboard ()
	{
		// Sends the stored best before opening the board, so a best reached while signed out still
		// arrives later; a best of 0 is never sent. The board UI is requested even when not signed
		// in.
		if (Social.localUser.authenticated) {

			int score = PlayerPrefs.GetInt("BestScore", 0);
			if (score > 0) {
				const string leaderboardId = "LEADERBOARD_ID";
				Social.ReportScore (score, leaderboardId, success => {
					Debug.Log(success ? "Reported score successfully" : "Failed to report score");
				});
			}
		}
		Social.ShowLeaderboardUI ();
	}

	public void ShowAchievements ()
	{
		Social.ShowAchievementsUI ();
	}

	/// <summary>
	/// Called with the finished round's score; it records the score and brings back the
	/// end-of-round buttons.
	/// </summary>
	public void showUIButtons(int Score)
	{	
		lastScore = Score;
		replayButton.SetActive (true);
		highScoreButton.SetActive (true);
		shareButton.SetActive (true);
		soundButton.SetActive(true);
		// One-shot flag from replayGame: the high score and sound buttons move sideways to make
		// room for noAdsButton, and clearing the flag limits it to this single screen.
		if (PlayerPrefs.GetInt ("ShowAdButton", 0) == 1) {
			highScoreButton.transform.localPosition = new Vector2 (-210f, highScoreButton.transform.localPosition.y);
			soundButton.transform.localPosition = new Vector2 (210f, highScoreButton.transform.localPosition.y);
			noAdsButton.SetActive (true);
			PlayerPrefs.SetInt ("ShowAdButton", 0);
		}

		// Only a new personal best is reported, and only while signed in. A new best of 55 unlocks
		// the 50, 20 and 10 achievements at full progress.
		if (Score > PlayerPrefs.GetInt ("BestScore", 0)) {
			PlayerPrefs.SetInt ("BestScore", Score);
			if (Social.localUser.authenticated) {
				const string leaderboardId = "LEADERBOARD_ID";
				const string oneHundredFiftyAchievement = "ACHIEVEMENT_ID_150";
				const string oneHundredAchievement = "ACHIEVEMENT_ID_100";
				const string fiftyAchievement = "ACHIEVEMENT_ID_50";
				const string twentyAchievement = "ACHIEVEMENT_ID_20";
				const string tenAchievement = "ACHIEVEMENT_ID_10";
				if (Score > 149) {
					Social.ReportProgress (oneHundredFiftyAchievement, 100f, (success) => { });
				}
				if (Score > 99) {
					Social.ReportProgress (oneHundredAchievement, 100f, (success) => { });
				}
				if (Score > 49) {
					Social.ReportProgress (fiftyAchievement, 100f, (success) => { });
				}
				if (Score > 19) {
					Social.ReportProgress (twentyAchievement, 100f, (success) => { });
				}
				if (Score > 9) {
					Social.ReportProgress (tenAchievement, 100f, (success) => { });
				}
				Social.ReportScore(Score, leaderboardId, success => {
					Debug.Log(success ? "Reported score successfully" : "Failed to report score");
				});
			
			}

		}

		// Read after the update above, so a new record shows at once.
		bestScore.GetComponent<Text>().text = ("BEST "+PlayerPrefs.GetInt("BestScore", 0).ToString ());
		bestScore.SetActive(true);
		topButs.SetActive (true);
		botButs.SetActive (true);

		// Each unlock is checked on its own. A first round scoring 100 sets all three keys and
		// plays the clips three times, but only the last message, for the boxing bear, stays in
		// the text.
		if (Score >= 20 && PlayerPrefs.GetInt ("PolarUnlock", 0) == 0) {
			complimentText.text = "Polar Bear Unlocked!";
			complimentText.fontSize = 150;
			compGradientText.fontSize = 150;
			complimentText.gameObject.SetActive (true);
			PlayerPrefs.SetInt ("PolarUnlock", 1);
			AudioSource.PlayClipAtPoint (bear1, transform.position);
			AudioSource.PlayClipAtPoint (bear2, transform.position);
			AudioSource.PlayClipAtPoint (bear3, transform.position);
		}
		if (Score >= 50 && PlayerPrefs.GetInt ("PandaUnlock", 0) == 0) {
			complimentText.text = "Panda Bear Unlocked!";
			complimentText.fontSize = 150;
			compGradientText.fontSize = 150;
			complimentText.gameObject.SetActive (true);
			PlayerPrefs.SetInt ("PandaUnlock", 1);
			AudioSource.PlayClipAtPoint (bear1, transform.position);
			AudioSource.PlayClipAtPoint (bear2, transform.position);
			AudioSource.PlayClipAtPoint (bear3, transform.position);
		}
		if (Score >= 100 && PlayerPrefs.GetInt ("BoxingUnlock", 0) == 0) {
			complimentText.text = "Boxing Bear Unlocked!";
			complimentText.fontSize = 150;
			compGradientText.fontSize = 150;
			complimentText.gameObject.SetActive (true);
			PlayerPrefs.SetInt ("BoxingUnlock", 1);
			AudioSource.PlayClipAtPoint (bear1, transform.position);
			AudioSource.PlayClipAtPoint (bear2, transform.position);
			AudioSource.PlayClipAtPoint (bear3, transform.position);
		}

	}

	public void turnOffOnSound()
	{
		// Toggles the stored mute flag; a listener volume of 0 also silences PlayClipAtPoint
		// clips.
		int mutestate = PlayerPrefs.GetInt ("soundMute", 0);

		if (mutestate == 0) {
			PlayerPrefs.SetInt ("soundMute", 1);
			soundImage.GetComponent<Image> ().sprite = soundOff;
			AudioListener.volume = 0;
		} else {
			PlayerPrefs.SetInt ("soundMute", 0);
			soundImage.GetComponent<Image> ().sprite = soundOn;
			AudioListener.volume = 1;
		}
	}

	void checkSound()
	{
		// Any stored value other than 1 is written back as 0.
		if (PlayerPrefs.GetInt ("soundMute", 0) == 1) {
			PlayerPrefs.SetInt ("soundMute", 1);
			soundImage.GetComponent<Image> ().sprite = soundOff;
			AudioListener.volume = 0;
		} else {
			PlayerPrefs.SetInt ("soundMute", 0);
			soundImage.GetComponent<Image> ().sprite = soundOn;
			AudioListener.volume = 1;
		}

	}

	public void pressedSettingsButton()
	{
		// The settings and bear panels exclude each other: opening one calls the other's toggle,
		// which also resets that button's grey 0.5 tint. Closing settings also closes the credits.
		if (!settingsGroupButtons.activeSelf) {
			settingsButton.GetComponent<Image> ().color = new Color (0.5f, 0.5f, 0.5f);
			settingsGroupButtons.SetActive (true);

			// close others if open
			if (bearsButtons.activeSelf) {
				showBears ();
			}
		} else {
			settingsButton.GetComponent<Image> ().color = new Color (1f, 1f, 1f);
			settingsGroupButtons.SetActive (false);
			if (creditsWindow.activeSelf == true) {
				openCloseCredits ();
			}
		}
		// in case sign in window is open
		if (signInWindow.activeSelf) {
			signInWindow.SetActive (false);
		}
	}

	public void playButtonsSound()
	{
			AudioSource.PlayClipAtPoint (buttonSound, transform.position);
	}




	public void openCloseCredits()
	{
		
		// The replay button stays hidden while the credits are open and comes back when they
		// close.
		if (!creditsWindow.activeSelf) {
			creditsWindow.SetActive (true);
			replayButton.SetActive (false);
		} else {
			creditsWindow.SetActive (false);
			replayButton.SetActive (true);
		}
	}

	public void openNativeShareWindow()
	{
		// Builds an Android ACTION_SEND plain-text intent through JNI and starts it from Unity's
		// current activity. The text uses lastScore, which is 0 until showUIButtons has run in
		// this scene.
		AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
		AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
		intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
		intentObject.Call<AndroidJavaObject>("setType", "text/plain");
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), "I just got " + lastScore +" smacks on Smacky Bear!");
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TITLE"), "I just got " + lastScore +" smacks on Smacky Bear!");
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), "I just got " + lastScore + " smacks on Smacky Bear! http://www.games.example/smackybear");
		AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
		currentActivity.Call("startActivity", intentObject);
	}



	public void animateTitle()
	{
		// A playable bear hides the menus and fires the title animation. A locked bear other than
		// polar (index 1, score-only) gets its lock button greyed and disabled before the purchase
		// request, so it cannot be pressed twice. A locked polar bear does nothing.
		if (canPlay == true) {
			AudioSource.PlayClipAtPoint (hit1, transform.position);
			AudioSource.PlayClipAtPoint (playSound, transform.position);
			replayButton.SetActive (false);
			highScoreButton.SetActive (false);
			settingsButton.SetActive (false);
			tapUI.SetActive (false);
			selectBearButton.SetActive (false);
			settingsGroupButtons.SetActive (false);
			bearsButtons.SetActive (false);
			titleAnimator.SetTrigger ("TitleTrigger");
		} else if (UIselectedBear != 1) {
			// must be premium item;
			Debug.Log ("Pay us!");
			lockTextObject.GetComponentInChildren<Image>().color = new Color(0.5f, 0.5f, 0.5f);
			lockTextObject.transform.parent.gameObject.GetComponent<Button> ().enabled = false;
			this.GetComponent<PurchaseBearsScript> ().purchaseBear (UIselectedBear);
		}

	}

	public void showBears()
	{
		// While opening, any open sign-in window or settings panel is closed.
		if (!bearsButtons.activeSelf) {
			selectBearButton.GetComponent<Image> ().color = new Color (0.5f, 0.5f, 0.5f);
			bearsButtons.SetActive (true);

			// close others if open
			if (signInWindow.activeSelf) {
				signInWindow.SetActive (false);
			}
			if (settingsGroupButtons.activeSelf) {
				pressedSettingsButton ();
			}
		} else {
			selectBearButton.GetComponent<Image> ().color = new Color (1f, 1f, 1f);
			bearsButtons.SetActive (false);
		}
	}

	public void bearSelected(int bear)
	{
		GameObject[] bears = { brownBear, polarBear, pandaBear, boxingBear, teddyBear, fighterBear, superBear, ninjaBear };
		// Ignores out-of-range indices and a bear already on screen, so reselecting the current
		// bear changes nothing.
		if (bear < 0 || bear >= bears.Length || bears [bear].activeSelf) {
			return;
		}
		UIselectedBear = bear;

		// show only the chosen bear
		for (int i = 0; i < bears.Length; i++) {
			bears [i].SetActive (i == bear);
		}
		bears [bear].GetComponent<BearScript> ().actionState = 0;

		// Highlight slots sit 145 units apart: bear 0 at -165, bear 3 at 270, bear 7 at 850.
		float highlightX = -165f + 145f * bear;
		// Only a playable choice is saved to SelectedBear, so a locked preview is not restored at
		// the next launch. The lock and highlight UI changes only on the title level.
		if (bear == 0 || PlayerPrefs.GetInt (bearUnlockKeys [bear], 0) == 1) {
			PlayerPrefs.SetInt ("SelectedBear", bear);
			canPlay = true;
			if (Application.loadedLevel == 1) {
				playImage.SetActive (true);
				lockTextObject.SetActive (false);
				selectionHighlight.transform.localPosition = new Vector2 (highlightX, selectionHighlight.transform.localPosition.y);
			}
		} else {
			canPlay = false;
			if (Application.loadedLevel == 1) {
				playImage.SetActive (false);
				// the polar bear is unlocked by score only, the others can be bought
				lockImage.gameObject.SetActive (bear == 1);
				priceText.gameObject.SetActive (bear != 1);
				lockText.text = bearLockTexts [bear];
				lockTextObject.SetActive (true);
				selectionHighlight.transform.localPosition = new Vector2 (highlightX, selectionHighlight.transform.localPosition.y);
			}
		}
	}

	public void activateBear(int bearID)
	{
		// Unlocks play only if the bear passed in is still the one shown; otherwise the next
		// bearSelected call reads the unlock key.
		if (bearID == UIselectedBear) {
			canPlay = true;
			playImage.SetActive (true);
			lockTextObject.SetActive (false);
			PlayerPrefs.SetInt ("SelectedBear", UIselectedBear);
		}
	}

	public void replayGame()
	{
		// Only rounds whose shown score is above 4 count. With the count at 5, a score of 7 makes
		// it 6, sets ShowAdButton, resets the count to 1 and shows the ad if it has loaded. Paid
		// users skip all of this.
		if (PlayerPrefs.GetInt ("PaidNoAds", 0) == 0) {
			if (int.Parse (scoreUIText.text) > 4) {
				PlayerPrefs.SetInt ("AdPlayCount", PlayerPrefs.GetInt ("AdPlayCount", 0) + 1);
			}
			if (PlayerPrefs.GetInt ("AdPlayCount", 0) > 5) {
				PlayerPrefs.SetInt ("ShowAdButton", 1);
				PlayerPrefs.SetInt ("AdPlayCount", 1);
				if (interstitial.IsLoaded ()) {
					interstitial.Show ();
				}
			}
		}
		// Reloading level 2 runs Awake again, and it loads no new ad until the count passes 4.
		Application.LoadLevelAsync (2);
	}

	public void goTitleScreen()
	{
		Application.LoadLevelAsync (1);
	}

	public void showSignIn(int type)
	{
		// Type 0 means the leaderboard and anything else the achievements. When signed in it opens
		// directly; otherwise it greys the pressed button and shows the sign-in window. A second
		// press closes the window.
		if (!signInWindow.activeSelf) {
			if (Social.localUser.authenticated) {
				if (type == 0) {
					ShowSocialLeaderboard ();
				} else {
					ShowAchievements ();
				}
			} else {
				if (type == 0) {
					highScoreButton.GetComponent<Image> ().color = new Color (0.5f, 0.5f, 0.5f);
					isAchievementButton = false;
				} else {
					achievementButton.GetComponent<Image> ().color = new Color (0.5f, 0.5f, 0.5f);
					isAchievementButton = true;
				}
				signInWindow.SetActive (true);
			}
		} else {
			if (!isAchievementButton) {
				highScoreButton.GetComponent<Image> ().color = new Color (1f, 1f, 1f);
			} else {
				achievementButton.GetComponent<Image> ().color = new Color (1f, 1f, 1f);
			}
			signInWindow.SetActive (false);
		}
	}

	public void ClickSignInButton()
	{
		signInWindow.SetActive (false);
		highScoreButton.GetComponent<Image> ().color = new Color (1f, 1f, 1f);
		// The achievement button is only re-tinted on the title level, the only level where Awake
		// shows it.
		if (Application.loadedLevel == 1) {
			achievementButton.GetComponent<Image> ().color = new Color (1f, 1f, 1f);
		}
		// Makes Play Games the Social platform before authenticating; the result goes to
		// ProcessAuthentication.
		PlayGamesPlatform.Activate ();
		Social.localUser.Authenticate (ProcessAuthentication);
	}

	void OnDestroy()
	{
		// interstitial exists only if Awake called loadAd, so the native ad is released only in
		// that case.
		if (interstitial != null) {
			interstitial.Destroy ();
		}
	}

	void loadAd()
	{
		// A new interstitial is created on each qualifying load of level 2, using a default
		// request.
		interstitial = new InterstitialAd ("YOUR_AD_UNIT_ID");
		AdRequest request = new AdRequest.Builder ().Build ();
		interstitial.LoadAd (request);
	}
}
