/*
 * Runs the car select menu, where mCarStat holds the index of the selected entry in mCarItems. The
 * arrow buttons change the index, slide every car one step with the ScrollCars coroutine and
 * refresh the buttons, price labels and speed stars through SetUnlockButton. Unlocking spends
 * coins from the shared InAppPurchase coin stat. Play either shows the tutorial once or loads the
 * game through the Loader scene.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Inspector data for one car: mPrice is the coin cost used by OnUnlockButton. mSpeedRating feeds
/// SetStars and Config, and mPrefabName goes to Config once the car is selected and unlocked.
/// </summary>
[System.Serializable]
public class CarItem
{
	public Transform	mTransform;
	public int 			mSpeedRating;
	public NoStatBool	mIsUnlocked;
	public int 			mPrice 		= 100;
	public string 		mPrefabName = "Default";
}
	

public class Main : MonoBehaviour
{
	public	CoinPopup	mCoinPopup;
	
	// CARS
	public	CarItem[]		mCarItems;
	/// <summary>
	/// Size of one car step on both x and z. MoveCars and ScrollCars both use it, so the start
	/// layout and each scroll step line up.
	/// </summary>
	public float		mCarSpacing = 2.0f;
	/// <summary>
	/// True while ScrollCars runs. The arrow handlers ignore presses then, so a second scroll
	/// cannot start from positions that are still mid-animation.
	/// </summary>
	private	bool		mIsCarsScrolling;

	// POINTS POPUP
	public	GameObject	mCoins;
	public GameObject	mStars;
	
	/// <summary>
	/// Filled in Awake from the children StarOn0-2 and StarOff0-2 of mStars; SetStars indexes both
	/// with 0 to 2.
	/// </summary>
	private GameObject[] mStarsOn;
	private GameObject[] mStarsOff;
	
	// BUTTONS
	public	NoButton 	mPlayButton;
	public	NoButton 	mUnlockButton;
	public	NoButton 	mCoinButton;
	public	NoButton 	mMoreGamesButton;
	public	NoButton 	mMusicButton;
	public	NoButton 	mMusicByButton;
	public	NoButton 	mSoundButton;
	public	NoButton 	mCarLeftButton;
	public	NoButton 	mCarRightButton;
	public	NoButton 	mTutorialButton;
	public 					NoButton	mGameCenterButton;
	public 					NoButton	mFacebookButton;
	public 					NoButton	mTwitterButton;
	public 					NoButton	mBackButton;

	public	NoScreenSpace 	mTutorialScreenSpace;

	public 	NoStatBool mIsSoundStat;
	public 	NoStatBool mIsMusicStat;
	public 	NoStatBool mIsTutorialShown;
	public	NoStatInt mCarStat;
	
	public Renderer 	mTitleRenderer;
	
	public 	tk2dTextMesh 	mCoinText;
	public	tk2dTextMesh	mUnlockOnPriceText;
	public 	tk2dTextMesh 	mUnlockDownPriceText;
	
	private bool	mIsReviewOn;
	
	private void Awake()
	{
		mPlayButton.HandleButtonTriggered 		+= OnPlayButton;
		mUnlockButton.HandleButtonTriggered 	+= OnUnlockButton;
		mCoinButton.HandleButtonTriggered 		+= OnCoinButton;
		mMusicButton.HandleButtonTriggered 		+= OnMusicButton;
		mSoundButton.HandleButtonTriggered 		+= OnSoundButton;
		mCarLeftButton.HandleButtonTriggered 	+= OnCarLeftButton;
		mCarRightButton.HandleButtonTriggered 	+= OnCarRightButton;
		mMusicByButton.HandleButtonTriggered 	+= OnMusicBy;
		mCoinPopup.mCloseButton.HandleButtonTriggered += OnCoinPopupClose;

		mTutorialButton.HandleButtonTriggered 	+= OnTutorialContinue;
		mBackButton.HandleButtonTriggered 	+= OnBackButton;
		
		mIsMusicStat.HandleStatChanged += OnIsMusic;
		mIsSoundStat.HandleStatChanged += OnIsSound;
		
		Config.sTrackType = Config.TrackType.kInfinite;
		
		mStarsOn = new GameObject[3];
		mStarsOn[0] = mStars.transform.FindChild("StarOn0").gameObject;
		mStarsOn[1] = mStars.transform.FindChild("StarOn1").gameObject;
		mStarsOn[2] = mStars.transform.FindChild("StarOn2").gameObject;
		
		mStarsOff = new GameObject[3];
		mStarsOff[0] = mStars.transform.FindChild("StarOff0").gameObject;
		mStarsOff[1] = mStars.transform.FindChild("StarOff1").gameObject;
		mStarsOff[2] = mStars.transform.FindChild("StarOff2").gameObject;
		
	}
	
	private void Start()
	{
		InAppPurchase.sInstance.HandleCoinAmountChanged 	+= UpdateCoinText;
		UpdateCoinText();
		MoveCars();
		SetUnlockButton();
		
		NoMetrics.LogEvent("Main");
		
		mGameCenterButton.SetMode(NoButton.DisplayMode.kOff);
	}

	/// <summary>
	/// Also toggles the title renderer and every car object. Showing ends with SetUnlockButton, so
	/// Unlock and Play return to the selected car's state rather than both staying kOn.
	/// </summary>
	private void Display(bool inIsOn)
	{
		mTitleRenderer.enabled = inIsOn;
		
		if( inIsOn)
		{
			mGameCenterButton.SetMode(NoButton.DisplayMode.kOff);
			mCoinButton.SetMode(	NoButton.DisplayMode.kOn);
			mMoreGamesButton.SetMode(NoButton.DisplayMode.kOn);
			mMusicButton.SetMode(	NoButton.DisplayMode.kOn);
			mSoundButton.SetMode(	NoButton.DisplayMode.kOn);
			mUnlockButton.SetMode( 	NoButton.DisplayMode.kOn);
			mPlayButton.SetMode( 	NoButton.DisplayMode.kOn);
			mMusicByButton.SetMode(	NoButton.DisplayMode.kOn);
			mCarLeftButton.SetMode(	NoButton.DisplayMode.kOn);
			mCarRightButton.SetMode(NoButton.DisplayMode.kOn);
			mTwitterButton.SetMode(	NoButton.DisplayMode.kOn);
			mFacebookButton.SetMode(NoButton.DisplayMode.kOn);
			mBackButton.SetMode(	NoButton.DisplayMode.kOn);
			mStars.SetActive(true);
			SetUnlockButton();
		}
		else 
		{
			mCoinButton.SetMode(	NoButton.DisplayMode.kOff);
			mMoreGamesButton.SetMode(NoButton.DisplayMode.kOff);
			mMusicButton.SetMode(	NoButton.DisplayMode.kOff);
			mSoundButton.SetMode(	NoButton.DisplayMode.kOff);
			mUnlockButton.SetMode( 	NoButton.DisplayMode.kOff);
			mPlayButton.SetMode( 	NoButton.DisplayMode.kOff);
			mMusicByButton.SetMode(	NoButton.DisplayMode.kOff);
			mCarLeftButton.SetMode(	NoButton.DisplayMode.kOff);
			mCarRightButton.SetMode(NoButton.DisplayMode.kOff);
			mGameCenterButton.SetMode(NoButton.DisplayMode.kOff);
			mTwitterButton.SetMode(	NoButton.DisplayMode.kOff);
			mFacebookButton.SetMode(NoButton.DisplayMode.kOff);	
			mBackButton.SetMode(	NoButton.DisplayMode.kOff);
			mStars.SetActive(false);
		}
		
		for( int i = 0; i < mCarItems.Length; i++)
		{
		 	mCarItems[i].mTransform.gameObject.SetActive(inIsOn);
		}
	} 
	
	
	/// <summary>
	/// Shifts every car by -mCarSpacing times the saved index on x and z; with spacing 2 and index
	/// 3, each car moves by (-6, 0, -6). The shift is relative to the current positions and runs
	/// once from Start.
	/// </summary>
	private void MoveCars()
	{
		Vector3 moveVelocity = new Vector3( -mCarSpacing * mCarStat.value , 0, -mCarSpacing * mCarStat.value);

		for( int i = 0; i < mCarItems.Length; i++)
		{
		 	mCarItems[i].mTransform.Translate( moveVelocity ,Space.World);
		}
		
	}
	
	private void OnCoinPopupClose()
	{
		Display(true);
	}
	
	private void OnDestroy()
	{
		InAppPurchase.sInstance.HandleCoinAmountChanged 	-= UpdateCoinText;
	}
	
	
	private void OnIsSound( bool inBool)
	{
		mSoundButton.SetToggle(inBool);
		
		Config.sIsSound = inBool;
	}
	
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
	
	private void OnBackButton()
	{
		Application.LoadLevel("Hub");
	}
	
	private void OnMusicBy()
	{
		Application.OpenURL("http://www.game-studio.example/redline/8BitWeapon.html");
	}
	
	/// <summary>
	/// Ignored while scrolling or at index 0. Otherwise the index drops by one and the cars slide
	/// +mCarSpacing, undoing one step of the negative offset that MoveCars uses for higher indices.
	/// </summary>
	private void OnCarLeftButton()
	{
		if( mIsCarsScrolling)
		{
			return;	
		}
		
		if( mCarStat.value == 0)
		{
			return;	
		}
		
		mCarStat.SetStat(mCarStat.value - 1);
		PlayButtonSound();
		SetUnlockButton();
		
		StartCoroutine(ScrollCars(false));
	}
	
	/// <summary>
	/// Stops at the last index, mCarItems.Length - 1; moving right slides the cars by -mCarSpacing.
	/// </summary>
	private void OnCarRightButton()
	{
		if( mIsCarsScrolling)
		{
			return;	
		}
		
		if( mCarStat.value == mCarItems.Length - 1)
		{
			return;	
		}
		
		mCarStat.SetStat(mCarStat.value + 1);
		PlayButtonSound();
		SetUnlockButton();
		
		StartCoroutine(ScrollCars(true));
	}
	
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
	
	private void OnCoinButton()
	{
		PlayButtonSound();
		
		Display(false);
		mCoinPopup.Display(true);
	}
	
	/// <summary>
	/// Does nothing if the coins fall short. Otherwise it deducts the price and marks the selected
	/// car unlocked; for example, 250 coins and a price of 100 leave 150.
	/// </summary>
	private void OnUnlockButton()
	{
		int price = mCarItems[mCarStat.value].mPrice;
		
		if( InAppPurchase.sInstance.mCoinStat.value < price)
		{
			return;	
		}
		
		InAppPurchase.sInstance.mCoinStat.SetStat( InAppPurchase.sInstance.mCoinStat.value - price, true);
		mCarItems[mCarStat.value].mIsUnlocked.SetStat(true,true);
		
		if( mIsSoundStat.value)
		{
			NoSoundManager.sInstance.Play("CoinsBanked");
		}
		
		SetUnlockButton();
		
		NoMetrics.LogEvent("Unlock Car " + mCarStat.value);
	}
	

	/// <summary>
	/// With the tutorial not yet shown, this hides the menu, records the tutorial as shown and
	/// places the tutorial panel at (0.5, 0.5). The tutorial button then calls this again, and
	/// because the stat is now true, NoLoader gets the Game scene name and the Loader scene loads.
	/// Music stops on both paths.
	/// </summary>
	private void OnPlayButton()
	{
		NoMusic.sInstance.Stop();
		
		if( mIsTutorialShown.value)
		{
			PlayButtonSound();
			NoLoader.sLevelName = "Game";
			Application.LoadLevel("Loader");
		}
		else
		{
			Display(false);
			
			mIsTutorialShown.SetStat(true,true);
			
			mTutorialScreenSpace.SetPos( new Vector3( 0.5f, 0.5f, 0.0f));
		}
	}
	
	private void OnTutorialContinue()
	{
		OnPlayButton();
	}
	
	private void PlayButtonSound()
	{
		if( mIsSoundStat.value)
		{
			NoSoundManager.sInstance.Play("Button");
		}
	}
	
	/// <summary>
	/// Records each car's start and goal, one mCarSpacing step on x and z (negative when inIsLeft
	/// is true), and lerps between them over 0.25 seconds, one step per frame. Clamping t makes the
	/// last frame land exactly on the goal; with 0.1 s frames, t runs 0.1, 0.2, then 0.25 instead
	/// of 0.3.
	/// </summary>
	private IEnumerator ScrollCars( bool inIsLeft)
	{
		float t 	= 0.0f;
		float time 	= 0.25f;
		mIsCarsScrolling = true;
		
		Vector3[]	startPositions 	= new Vector3[mCarItems.Length];
		Vector3[]	goalPositions 	= new Vector3[mCarItems.Length];
		
		for (int i = 0; i < mCarItems.Length; i++)
		{
			Vector3 pos 	= mCarItems[i].mTransform.position;
			startPositions[i]	= pos;
			
			if( inIsLeft)
			{
				pos.x 	-= mCarSpacing;
				pos.z 	-= mCarSpacing;
			}
			else
			{
				pos.x 	+= mCarSpacing;
				pos.z 	+= mCarSpacing;
			}

			goalPositions[i] = pos;
		}

		while( t < time)
		{
			t		+= Time.deltaTime;
			
			t		= Mathf.Clamp( t, 0, time);
			
			
			for (int i = 0; i < mCarItems.Length; i++)
			{
				mCarItems[i].mTransform.position 	= Vector3.Lerp( startPositions[i], goalPositions[i], t / time);
			}

			yield return null;
		}
		
		mIsCarsScrolling = false;
	}
	
	/// <summary>
	/// An unlocked car enables Play and writes its prefab name and speed rating to Config. A locked
	/// car enables Unlock and puts the comma-separated price into both price labels. The stars are
	/// updated either way.
	/// </summary>
	private void SetUnlockButton()
	{
		if( mCarItems[ mCarStat.value].mIsUnlocked.value)
		{
			mUnlockButton.SetMode(NoButton.DisplayMode.kDisabled);
			mPlayButton.SetMode(NoButton.DisplayMode.kOn);
			
			Config.sCarPrefabName = mCarItems[ mCarStat.value].mPrefabName;
			
			Config.sCarSpeedRating =  mCarItems[ mCarStat.value].mSpeedRating;
		}
		else
		{
			mUnlockButton.SetMode(NoButton.DisplayMode.kOn);
			mPlayButton.SetMode(NoButton.DisplayMode.kDisabled);
			
			mUnlockDownPriceText.text 	= NoUtil.GetComaSeperatedValue( mCarItems[mCarStat.value].mPrice.ToString());
			mUnlockDownPriceText.Commit();
			
			mUnlockOnPriceText.text 	= mUnlockDownPriceText.text;
			mUnlockOnPriceText.Commit();
				
		}
		
		SetStars(  mCarItems[ mCarStat.value].mSpeedRating);
	}
	
	
	/// <summary>
	/// Hides all six stars, then shows three by rating: 0 gives one lit and two unlit, 1 gives two
	/// lit and one unlit, and 2 gives three lit. Any other rating leaves every star hidden.
	/// </summary>
	private void SetStars( int inGear)
	{
		foreach( GameObject star in mStarsOn)
		{
			star.SetActive(false);	
		}
		
		foreach( GameObject star in mStarsOff)
		{
			star.SetActive(false);	
		}
		
		switch( inGear)
		{
			case 0:
				mStarsOn[0].SetActive(true);
				mStarsOff[1].SetActive(true);
				mStarsOff[2].SetActive(true);
				break;
				
			case 1:
				mStarsOn[0].SetActive(true);
				mStarsOn[1].SetActive(true);
				mStarsOff[2].SetActive(true);
				break;
				
			case 2:
				mStarsOn[0].SetActive(true);
				mStarsOn[1].SetActive(true);
				mStarsOn[2].SetActive(true);
				break;
		}
	}
	
	private void UpdateCoinText()
	{
		mCoinText.text 	= NoUtil.GetComaSeperatedValue(InAppPurchase.sInstance.mCoinStat.value.ToString());
		mCoinText.Commit();
	}
}
