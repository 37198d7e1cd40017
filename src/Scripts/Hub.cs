/*
 * Drives the hub scene that picks between the Rally and Redline levels. Awake wires the button,
 * review and stat events to handlers. Start subscribes to the shared InAppPurchase coin event and
 * syncs the coin label and level buttons with the current unlock stats. A level button is on only
 * when its unlock stat is true, and its unlock button is then disabled; otherwise the pairing is
 * reversed. Display(false) hides the hub controls while the coin popup or review is up, and the
 * popup's close button or the review's hide event brings them back with Display(true).
 */
using UnityEngine;

public class Hub : MonoBehaviour
{

public CoinPopup mCoinPopup;
	
// BUTTONS
public  NoButton mRedlineButton;
public  NoButton mRedlineUnlockButton;
public GameObject mRedlineDescript;

public NoButton mRallyButton;
public NoButton mRallyUnlockButton;
public GameObject mRallyDescript;

public GameObject mTitle;

public  NoButton mCoinButton;
public  NoButton mMoreGamesButton;
public  NoButton mMusicButton;
public  NoButton mMusicByButton;
public  NoButton mSoundButton;
public NoButton mGameCenterButton;
public   NoButton mFacebookButton;
public   NoButton mTwitterButton;

public NoReview mReview;

public  NoStatBool	mIsSoundStat;
public NoStatBool mIsMusicStat;

public tk2dTextMesh mCoinText;

/// <summary>
/// Looked up in Awake by an absolute path, so the scene needs a root object named NoExit or reading
/// gameObject on the null result throws.
/// </summary>
GameObject mNoExit;
	private void Awake()
	{
		mCoinButton.HandleButtonTriggered 		+= OnCoinButton;
		mMusicButton.HandleButtonTriggered 		+= OnMusicButton;
		mSoundButton.HandleButtonTriggered 		+= OnSoundButton;
		mMusicByButton.HandleButtonTriggered 	+= OnMusicBy;
		
		mCoinPopup.mCloseButton.HandleButtonTriggered += OnCoinPopupClose;
		
		
		mRallyButton.HandleButtonTriggered	 		+= OnRallyButton;
		mRedlineButton.HandleButtonTriggered	 		+= OnRedlineButton;

		mNoExit = transform.Find("/NoExit").gameObject;
		
		mReview.HandleHideReview += OnHideReview;
		mReview.HandleShowReview += OnShowReview;
		
		mIsMusicStat.HandleStatChanged += OnIsMusic;
		mIsSoundStat.HandleStatChanged += OnIsSound;
		
		InAppPurchase.sInstance.mIsRedlineUnlockedStat.HandleStatChanged 	+= OnRedlineUnlockedStatChanged;
		InAppPurchase.sInstance.mIsRallyUnlockedStat.HandleStatChanged 		+= OnRallyUnlockedStatChanged;
	}
	
	/// <summary>
	/// Calls both unlock handlers with the current stat values so the buttons match them as the
	/// scene starts, not only after a later change.
	/// </summary>
	private void Start()
	{
		InAppPurchase.sInstance.HandleCoinAmountChanged 	+= UpdateCoinText;
		UpdateCoinText();
		OnRallyUnlockedStatChanged(InAppPurchase.sInstance.mIsRallyUnlockedStat.value);
		OnRedlineUnlockedStatChanged(InAppPurchase.sInstance.mIsRedlineUnlockedStat.value);
		
		NoMetrics.LogEvent("Hub");
		// The Game Center button is also set off in both branches of Display, so it never shows on
		// this screen.
		mGameCenterButton.SetMode(NoButton.DisplayMode.kOff);
	}
	
	/// <summary>
	/// When rally is unlocked this also turns NoChartboost ads off; the Redline handler does not
	/// touch ads.
	/// </summary>
	private void OnRallyUnlockedStatChanged(bool inIsUnlocked)
	{
		if(inIsUnlocked)
		{
			NoChartboost.sInstance.mIsAdsOn = false;
			mRallyUnlockButton.SetMode(NoButton.DisplayMode.kDisabled);
			mRallyButton.SetMode(NoButton.DisplayMode.kOn);	
		}
		else
		{
			mRallyUnlockButton.SetMode(NoButton.DisplayMode.kOn);
			mRallyButton.SetMode(NoButton.DisplayMode.kDisabled);
		}
		
	}
	
	private void OnRedlineUnlockedStatChanged(bool inBool)
	{
		if(inBool)
		{
			mRedlineUnlockButton.SetMode(NoButton.DisplayMode.kDisabled);
			mRedlineButton.SetMode(NoButton.DisplayMode.kOn);	
		}
		else
		{
			mRedlineUnlockButton.SetMode(NoButton.DisplayMode.kOn);
			mRedlineButton.SetMode(NoButton.DisplayMode.kDisabled);	
		}
		
	}
	
	/// <summary>
	/// Buttons change state through SetMode while the level buttons, descriptions, title and NoExit
	/// object use SetActive. The unlock buttons are left alone, so their state comes only from the
	/// unlock handlers and the review handlers.
	/// </summary>
	private void Display(bool inIsOn)
	{
		if(inIsOn)
		{
			mGameCenterButton.SetMode(NoButton.DisplayMode.kOff);
			mCoinButton.SetMode(	NoButton.DisplayMode.kOn);
			mMoreGamesButton.SetMode(NoButton.DisplayMode.kOn);
			mMusicButton.SetMode(	NoButton.DisplayMode.kOn);
			mSoundButton.SetMode(	NoButton.DisplayMode.kOn);
			mMusicByButton.SetMode(	NoButton.DisplayMode.kOn);
			mTwitterButton.SetMode(	NoButton.DisplayMode.kOn);
			mFacebookButton.SetMode(NoButton.DisplayMode.kOn);

			mRallyButton.gameObject.SetActive(true);
			mRedlineButton.gameObject.SetActive(true);
			mRallyDescript.SetActive(true);
			mRedlineDescript.SetActive(true);
			mTitle.SetActive(true);
			mNoExit.SetActive(true);
		}
		else 
		{
			mCoinButton.SetMode(	NoButton.DisplayMode.kOff);
			mMoreGamesButton.SetMode(NoButton.DisplayMode.kOff);
			mMusicButton.SetMode(	NoButton.DisplayMode.kOff);
			mSoundButton.SetMode(	NoButton.DisplayMode.kOff);
			mMusicByButton.SetMode(	NoButton.DisplayMode.kOff);
			mGameCenterButton.SetMode(NoButton.DisplayMode.kOff);
			mTwitterButton.SetMode(	NoButton.DisplayMode.kOff);
			mFacebookButton.SetMode(NoButton.DisplayMode.kOff);

			mRallyButton.gameObject.SetActive(false);
			mRedlineButton.gameObject.SetActive(false);
			mRallyDescript.SetActive(false);
			mRedlineDescript.SetActive(false);
			mTitle.SetActive(false);
			mNoExit.SetActive(false);
		}
	}
	
	private void OnCoinPopupClose()
	{
		Display(true);
	}
	
	/// <summary>
	/// InAppPurchase persists across scene loads, so the coin subscription is removed when the hub
	/// is destroyed.
	/// </summary>
	private void OnDestroy()
	{
		InAppPurchase.sInstance.HandleCoinAmountChanged 	-= UpdateCoinText;
	}
	
	private void OnIsSound( bool inBool)
	{
		mSoundButton.SetToggle(inBool);
		
		Config.sIsSound = inBool;
	}
	
	/// <summary>
	/// Runs when the music stat changes: it loads Music/Music first if nothing is loaded, then
	/// plays, and stops playback when music is turned off.
	/// </summary>
	private void OnIsMusic( bool inBool)
	{
		mMusicButton.SetToggle(inBool);
		
		Config.sIsMusic = inBool;
		
		if( inBool)
		{
			if( NoMusic.sInstance.isMusicLoaded)
			{
				NoMusic.sInstance.Play();
			}
			else
			{
				NoMusic.sInstance.LoadMusic("Music/Music");	
				NoMusic.sInstance.Play();
			}

		}
		else
		{
			NoMusic.sInstance.Stop();
		}
	}
	
	/// <summary>
	/// Both unlock buttons are disabled before hiding because Display does not touch them;
	/// OnHideReview rebuilds them from the stored unlock stats.
	/// </summary>
	private void OnShowReview()
	{
		mRallyUnlockButton.SetMode(NoButton.DisplayMode.kDisabled);
		mRedlineUnlockButton.SetMode(NoButton.DisplayMode.kDisabled);
		Display(false);
	}
	
	private void OnHideReview()
	{
		OnRallyUnlockedStatChanged(InAppPurchase.sInstance.mIsRallyUnlockedStat.value);
		OnRedlineUnlockedStatChanged(InAppPurchase.sInstance.mIsRedlineUnlockedStat.value);
		
		Display(true);
	}

	
	private void OnRedlineButton()
	{
		Application.LoadLevel("Redline");
	}
	
	/// <summary>
	/// The current track is stopped and unloaded and Music/Music2 loaded before the scene switch;
	/// the Redline path loads its scene without changing music.
	/// </summary>
	private void OnRallyButton()
	{
		NoMusic.sInstance.Stop();
		NoMusic.sInstance.UnloadMusic();
		NoMusic.sInstance.LoadMusic("Music/Music2");
		
		Application.LoadLevel("Rally");
	}
	
	private void OnMusicBy()
	{
		Application.OpenURL("http://www.game-studio.example/redline/8BitWeapon.html");
	}
	
	/// <summary>
	/// Copies the button's new toggle state into the stat and Config, then plays the click only if
	/// sound is now on, so switching sound off is silent.
	/// </summary>
	private void OnSoundButton()
	{
		mIsSoundStat.SetStat(mSoundButton.isToggleOn);
		
		Config.sIsSound = mIsSoundStat.value;
		
		PlayButtonSound();
	}
	
	private void OnMusicButton()
	{
		mIsMusicStat.SetStat(mMusicButton.isToggleOn);
		
		Config.sIsMusic = mIsMusicStat.value;
		
		PlayButtonSound();
	}
	
	/// <summary>
	/// Hides the hub before showing the popup; the popup's close button restores it through
	/// OnCoinPopupClose.
	/// </summary>
	private void OnCoinButton()
	{
		PlayButtonSound();
		
		Display(false);
		mCoinPopup.Display(true);
	}
	
	private void PlayButtonSound()
	{
		if( mIsSoundStat.value)
		{
			NoSoundManager.sInstance.Play("Button");
		}
	}
	
	private void UpdateCoinText()
	{
		// Commit applies the new text to the tk2d mesh; without it the label keeps showing the old
		// count.
		mCoinText.text 	= NoUtil.GetComaSeperatedValue(InAppPurchase.sInstance.mCoinStat.value.ToString());
		mCoinText.Commit();
	}
	
}
