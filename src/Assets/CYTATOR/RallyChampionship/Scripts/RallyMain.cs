/*
 * Drives the rally menu scene, which switches between a track list and a car picker. Awake wires
 * button and stat events and caches child objects by name. Start puts the menu into the track
 * state, moves the car row to the saved car index, and refreshes the coin, unlock and leaderboard
 * data. Picking a track stores it in Config and opens the car picker. The car arrows change
 * mCarStat and slide the row, while SetUnlockButton keeps the Unlock and Play buttons and Config's
 * car fields in step with that index. Play loads the game through the Loader scene, or the first
 * time, shows the tutorial overlay instead.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RallyMain:MonoBehaviour {
    public CoinPopup mCoinPopup;

    /// <summary>
    /// The two screens of the menu. SetMenuState activates each screen's objects, and Display reads
    /// the current value to restore the right ones after an overlay closes.
    /// </summary>
    public enum MenuState {
        kTrack,
        kCar
    }
    public GameObject mCarCamera;
    public GameObject mCoins;
    public GameObject mStars;
    public GameObject mTrackButtons;
    public GameObject mBackButton;
    public GameObject mTrackInfo;

    public NoButton mBackHubButton;
    public NoButton mPlayButton;
    public NoButton mUnlockButton;
    public NoButton mCoinButton;
    public NoButton mMoreGamesButton;
    public NoButton mMusicButton;
    public NoButton mMusicByButton;
    public NoButton mSoundButton;
    public NoButton mCarLeftButton;
    public NoButton mCarRightButton;
    public NoButton mTutorialButton;
    public NoButton mGameCenterButton;
    public NoButton mFacebookButton;
    public NoButton mTwitterButton;

    public NoScreenSpace mTutorialScreenSpace;

    /// <summary>
    /// Persisted settings and progress. mCarStat is the index into mCarItems of the selected car
    /// and must stay within 0 to mCarItems.Length - 1, because every lookup indexes the array
    /// directly.
    /// </summary>
    public NoStatBool mIsSoundStat;
    public NoStatBool mIsMusicStat;
    public NoStatBool mIsTutorialShown;
    public NoStatInt mCarStat;
    /// <summary>
    /// One stat per track; their raw values are summed into a single leaderboard score.
    /// </summary>
    public NoStatFloat[] mTrackTimeStats;

    public Renderer mTitleRenderer;
    public tk2dTextMesh mCoinText;
    public tk2dTextMesh mUnlockOnPriceText;
    public tk2dTextMesh mUnlockDownPriceText;

    public CarItem[] mCarItems;
    /// <summary>
    /// Offset added on both x and z for each step between neighbouring cars, so the row moves
    /// diagonally.
    /// </summary>
    public float mCarSpacing = 2f;
    /// <summary>
    /// True for the whole run of ScrollCars. The arrow handlers ignore presses while it is set, so
    /// the selected index and the row position cannot fall out of step.
    /// </summary>
    private bool mIsCarsScrolling;
    private MenuState mMenuState;

    private tk2dTextMesh mTimeText;
    private tk2dTextMesh mMapLabelText;

    /// <summary>
    /// Each FindChild lookup below expects a child with exactly that name. A missing one returns
    /// null, and the following GetComponent or gameObject access throws, which stops Awake part way
    /// through.
    /// </summary>
    private void Awake() {
        mPlayButton.HandleButtonTriggered += OnPlayButton;
        mUnlockButton.HandleButtonTriggered += OnUnlockButton;
        mCoinButton.HandleButtonTriggered += OnCoinButton;
        mMusicButton.HandleButtonTriggered += OnMusicButton;
        mSoundButton.HandleButtonTriggered += OnSoundButton;
        mCarLeftButton.HandleButtonTriggered += OnCarLeftButton;
        mCarRightButton.HandleButtonTriggered += OnCarRightButton;
        mMusicByButton.HandleButtonTriggered += OnMusicBy;

        mCoinPopup.mCloseButton.HandleButtonTriggered += OnCoinPopupClose;
        mTutorialButton.HandleButtonTriggered += OnTutorialContinue;
    
        // mBackButton is a GameObject, so its NoButton is fetched here; the object itself is shown
        // and hidden with SetActive elsewhere.
        mBackButton.GetComponent<NoButton>().HandleButtonTriggered += OnBackButton;
        mBackHubButton.HandleButtonTriggered += OnBackHubButton;
        
        mTimeText = mTrackInfo.transform.FindChild("Time").GetComponent<tk2dTextMesh>();
        mMapLabelText = mTrackInfo.transform.FindChild("Label").GetComponent<tk2dTextMesh>();

        mTimeStarsOn = new GameObject[3];
        mTimeStarsOn[0] = mTrackInfo.transform.FindChild("StarOn0").gameObject;
        mTimeStarsOn[1] = mTrackInfo.transform.FindChild("StarOn1").gameObject;
        mTimeStarsOn[2] = mTrackInfo.transform.FindChild("StarOn2").gameObject;

        // RallyResults reads this value in its Start to decide whether to show its results panel,
        // so every game started from this menu runs as a map track.
        Config.sTrackType = Config.TrackType.kMap;

        mIsMusicStat.HandleStatChanged += OnIsMusic;
        mIsSoundStat.HandleStatChanged += OnIsSound;

        mStarsOn = new GameObject[3];
        mStarsOn[0] = mStars.transform.FindChild("StarOn0").gameObject;
        mStarsOn[1] = mStars.transform.FindChild("StarOn1").gameObject;
        mStarsOn[2] = mStars.transform.FindChild("StarOn2").gameObject;

        mStarsOff = new GameObject[3];
        mStarsOff[0] = mStars.transform.FindChild("StarOff0").gameObject;
        mStarsOff[1] = mStars.transform.FindChild("StarOff1").gameObject;
        mStarsOff[2] = mStars.transform.FindChild("StarOff2").gameObject;

        // Every direct child of mTrackButtons must carry a NoButton. The Ref variant of the event
        // passes the pressed button, so one handler can tell the tracks apart.
        for (int i = 0; i < mTrackButtons.transform.childCount; ++i) {
            Transform trans = mTrackButtons.transform.GetChild(i);
            trans.GetComponent<NoButton>().HandleButtonTriggeredRef += OnTrackButton;
        }
    }

    private void Start() {
        SetMenuState(MenuState.kTrack);
        
        // The handler is subscribed before the first UpdateCoinText so that later coin changes
        // keep the label current; OnDestroy removes it again.
        InAppPurchase.sInstance.HandleCoinAmountChanged += UpdateCoinText;
        
        UpdateCoinText();
        
        // MoveCars translates relative to the current positions, so it runs once here; a second
        // call would shift the row again by the same offset.
        MoveCars();
        
        SetUnlockButton();
        
        SubmitTotalTrackTime();

        NoMetrics.LogEvent("RallyMain");
        mGameCenterButton.SetMode(NoButton.DisplayMode.kOff);
        
    }

    /// <summary>
    /// Shows or hides the menu around an overlay such as the coin popup or the tutorial. Only the
    /// objects of the current mMenuState are restored, so the other screen stays hidden.
    /// </summary>
    private void Display(bool inIsOn) {
        mTitleRenderer.enabled = inIsOn;
         
        if (inIsOn) {
            mGameCenterButton.SetMode(NoButton.DisplayMode.kOff);
            mCoinButton.SetMode(NoButton.DisplayMode.kOn);
            mMoreGamesButton.SetMode(NoButton.DisplayMode.kOn);
            mMusicButton.SetMode(NoButton.DisplayMode.kOn);
            mSoundButton.SetMode(NoButton.DisplayMode.kOn);
            mMusicByButton.SetMode(NoButton.DisplayMode.kOn);
            
            mTwitterButton.SetMode(NoButton.DisplayMode.kOn);
            mFacebookButton.SetMode(NoButton.DisplayMode.kOn);

            switch (mMenuState) {
                case MenuState.kTrack:
                    mTrackButtons.SetActive(true);
                    mBackHubButton.SetMode(NoButton.DisplayMode.kOn);
                    break;
                    
                case MenuState.kCar:
                    mUnlockButton.SetMode(NoButton.DisplayMode.kOn);
                    mPlayButton.SetMode(NoButton.DisplayMode.kOn);
                    mCarLeftButton.SetMode(NoButton.DisplayMode.kOn);
                    mCarRightButton.SetMode(NoButton.DisplayMode.kOn);
                    mBackHubButton.SetMode(NoButton.DisplayMode.kOff);
                    mBackButton.SetActive(true);
                    
                    mStars.SetActive(true);
                    mTrackInfo.SetActive(true);
                    // Applied again because switching Unlock and Play on just above would
                    // otherwise overwrite the Disabled mode that belongs to the selected car.
                    SetUnlockButton();
                    break;
            }
        }
        else { 
            mCoinButton.SetMode(NoButton.DisplayMode.kOff);
            mMoreGamesButton.SetMode(NoButton.DisplayMode.kOff);
            mMusicButton.SetMode(NoButton.DisplayMode.kOff);
            mSoundButton.SetMode(NoButton.DisplayMode.kOff);
            mMusicByButton.SetMode(NoButton.DisplayMode.kOff);
            mGameCenterButton.SetMode(NoButton.DisplayMode.kOff);
            
            mTwitterButton.SetMode(NoButton.DisplayMode.kOff);
            mFacebookButton.SetMode(NoButton.DisplayMode.kOff);
            mBackHubButton.SetMode(NoButton.DisplayMode.kOff);

            switch (mMenuState) {
                case MenuState.kTrack:
                    mTrackButtons.SetActive(false);
                    break;
                    
                case MenuState.kCar:
                    mUnlockButton.SetMode(NoButton.DisplayMode.kOff);
                    mPlayButton.SetMode(NoButton.DisplayMode.kOff);
                    mCarLeftButton.SetMode(NoButton.DisplayMode.kOff);
                    mCarRightButton.SetMode(NoButton.DisplayMode.kOff);
                    mBackButton.SetActive(false);
                    
                    mStars.SetActive(false);
                    mTrackInfo.SetActive(false);
                    break;
            }
        }

        // Car models follow the overlay on both screens, including the track list.
        for (int i = 0 ; i < mCarItems.Length ; ++ i ) {
            mCarItems[i].mTransform.gameObject.SetActive(inIsOn);
        }
    }

    /// <summary>
    /// Shifts every car by -mCarSpacing times the selected index on x and z. With spacing 2 and
    /// index 3, each car moves by (-6, 0, -6), the same total as three ScrollCars steps from
    /// pressing the right arrow.
    /// </summary>
    private void MoveCars() {
       
        Vector3 pos = new Vector3(-mCarSpacing * mCarStat.value, 0,  -mCarSpacing * mCarStat.value) ;
       
        for (int i = 0; i < mCarItems.Length; ++i) {
            mCarItems[i].mTransform.Translate(pos, Space.World);
        }
    }

    private void OnCoinPopupClose() {
        Display(true);
    }
    /// <summary>
    /// The coin event lives on the purchase singleton; removing the handler stops it from calling
    /// UpdateCoinText on this component after the scene is gone.
    /// </summary>
    private void OnDestroy() {
        InAppPurchase.sInstance.HandleCoinAmountChanged -= UpdateCoinText;
    }

    /// <summary>
    /// Runs when the sound stat changes, keeping the toggle graphic and Config.sIsSound in step
    /// with the stored value.
    /// </summary>
    private void OnIsSound(bool inBool) {
        mSoundButton.SetToggle(inBool);
        Config.sIsSound = inBool;
    }

    private void OnIsMusic(bool inBool) {
        mMusicButton.SetToggle(inBool);
        Config.sIsMusic = inBool;

        // Music is loaded from its resource path only the first time it is enabled; after that,
        // Play reuses what is already loaded.
        if (inBool) {
            if (NoMusic.sInstance.isMusicLoaded) {
                NoMusic.sInstance.Play();
            }
            else {
                NoMusic.sInstance.LoadMusic("Music/Music");
                NoMusic.sInstance.Play();
            }
        }
        else {
            NoMusic.sInstance.Stop();
        }
    }

    /// <summary>
    /// Music is unloaded here, while the Play path only stops it; the hub scene is then loaded
    /// directly, not through the Loader scene.
    /// </summary>
    private void OnBackHubButton() {
        NoMusic.sInstance.UnloadMusic();
        Application.LoadLevel("Hub");
    }

    private void OnBackButton() {
        SetMenuState(MenuState.kTrack);
    }

    private void OnMusicBy() {
        Application.OpenURL("http://www.gamestudio.example/redline/8BitWeapon.html");
    }

    private GameObject[] mTimeStarsOn;

    /// <summary>
    /// Fills the car-picker screen with the chosen track's saved result: star icons, best time and
    /// label. Config.sMapName takes the button's GameObject name, which is also the name
    /// TrackButton uses to find its stats.
    /// </summary>
    private void OnTrackButton(NoButton inButton) {
        SetMenuState(MenuState.kCar);

        TrackButton trackButton = inButton.GetComponent<TrackButton>();

        Config.sMapName = trackButton.name;
        mTimeStarsOn[0].SetActive(false);
        mTimeStarsOn[1].SetActive(false);
        mTimeStarsOn[2].SetActive(false);

        // Star counts outside 1 to 3 leave all three icons hidden, as reset above.
        switch (trackButton.stars) {
            case 1:
                mTimeStarsOn[0].SetActive(true);
                break;
                
            case 2:
                mTimeStarsOn[0].SetActive(true);
                mTimeStarsOn[1].SetActive(true);
                break;
                
            case 3:
                mTimeStarsOn[0].SetActive(true);
                mTimeStarsOn[1].SetActive(true);
                mTimeStarsOn[2].SetActive(true);
                break;
        }

        // A stored time of zero or less means the track has no recorded run.
        if (trackButton.time <= 0f) {
            mTimeText.text = "No Time";
            mTimeText.Commit();
        }
        else {

            // The stored value is scaled by 0.01 before NoTime splits it, so 6543 is passed as
            // 65.43. Seconds are padded to two digits but minutes are not, giving text such as
            // 1:05.430 when NoTime yields 1 minute, 5 seconds and digits 4, 3 and 0.
            NoTime ntime = NoTime.GetTime(trackButton.time * 0.01f);

            string seconds = string.Empty;

            if (ntime.mSeconds < 10) {
                seconds = "0" + ntime.mSeconds;
            }
            else {
                seconds = ntime.mSeconds.ToString();
            }

            mTimeText.text = ntime.mMinutes + ":" + seconds + "." + ntime.mTenths + ntime.mHundreths + ntime.mThousanths;
            mTimeText.Commit();
        }
        
        mMapLabelText.text = trackButton.mLabel;
        mMapLabelText.Commit();

    }

    /// <summary>
    /// The index is decremented before scrolling, and ScrollCars(false) moves the row by
    /// +mCarSpacing, the reverse of a right-arrow step.
    /// </summary>
    private void OnCarLeftButton() {
        if (mIsCarsScrolling) {
            return;
        }

        // Lower bound: the first car cannot be passed.
        if (mCarStat.value == 0) {
            return;
        }

        mCarStat.SetStat(mCarStat.value - 1);

        PlayButtonSound();
        SetUnlockButton();
        StartCoroutine(ScrollCars(false));
    }

    private void OnCarRightButton() {
        if (mIsCarsScrolling) {
            return;
        }

        // Upper bound: the last index of mCarItems.
        if (mCarStat.value == mCarItems.Length - 1) {
            return;
        }

        mCarStat.SetStat(mCarStat.value + 1);

        PlayButtonSound();
        SetUnlockButton();

        StartCoroutine(ScrollCars(true));
    }

    private void OnSoundButton() {
        // The stat takes the button's current toggle state, and Config then mirrors the stored
        // value.
        mIsSoundStat.SetStat(mSoundButton.isToggleOn);
        Config.sIsSound = mIsSoundStat.value;
        PlayButtonSound();
    }

    private void OnMusicButton() {
        mIsMusicStat.SetStat(mMusicButton.isToggleOn);
        Config.sIsMusic = mIsMusicStat.value;
        PlayButtonSound();
    }

    private void OnCoinButton() {
        PlayButtonSound();
        
        Display(false);
        mCoinPopup.Display(true);
    }

    /// <summary>
    /// Buys the selected car with coins. With fewer coins than the price, nothing happens and no
    /// message is shown. Otherwise the price is subtracted, the car's unlock stat is set, and
    /// SetUnlockButton switches Play on and records the car in Config.
    /// </summary>
    private void OnUnlockButton() {
        int price = mCarItems[mCarStat.value].mPrice;

        if(InAppPurchase.sInstance.mCoinStat.value >= price) { 
            InAppPurchase.sInstance.mCoinStat.SetStat(InAppPurchase.sInstance.mCoinStat.value - price);
            mCarItems[mCarStat.value].mIsUnlocked.SetStat(true);

            if (mIsSoundStat.value) {
                NoSoundManager.sInstance.Play("CoinsBanked");
            }
            
            SetUnlockButton();
            
            NoMetrics.LogEvent("Unlock Car " + mCarStat.value);
        }
    }

    private void OnPlayButton() {
        // Music stops in both branches, so it is also silent while the tutorial overlay is shown.
        NoMusic.sInstance.Stop();
        if (mIsTutorialShown.value) {
            PlayButtonSound();
            NoLoader.sLevelName = "Game";
            Application.LoadLevel("Loader");
        }
        else {
            Display(false);
            // The flag is stored as soon as the overlay opens, so the tutorial appears at most
            // once, even if the scene is left from it.
            mIsTutorialShown.SetStat(true);
            // Placing the screen-space object at the viewport centre is what brings the tutorial
            // into view.
            mTutorialScreenSpace.SetPos(new Vector3(.5f, .5f, 0));
        }
    }

    /// <summary>
    /// Calls OnPlayButton again; the tutorial flag is now set, so this time the game level is
    /// loaded.
    /// </summary>
    private void OnTutorialContinue() {
        OnPlayButton();
    }

    private void PlayButtonSound() {
        if (mIsSoundStat.value) {
            NoSoundManager.sInstance.Play("Button");
        }
    }

    /// <summary>
    /// Slides every car one spacing step over 0.25 seconds: toward negative x and z when inIsLeft
    /// is true, and toward positive x and z otherwise. Start and goal positions are captured first,
    /// so the lerp runs between fixed endpoints.
    /// </summary>
    private IEnumerator ScrollCars(bool inIsLeft) {
        float t = 0;
        float time = .25f;
        mIsCarsScrolling = true;
        Vector3[] startPositions = new Vector3[mCarItems.Length];
        Vector3[] goalPositions = new Vector3[mCarItems.Length];
        for (int i = 0; i < mCarItems.Length; ++i) {
            Vector3 pos = mCarItems[i].mTransform.position;
            startPositions[i] = pos;
            if (inIsLeft) {
                pos.x -= mCarSpacing;
                pos.z -= mCarSpacing;
            }
            else {
                pos.x += mCarSpacing;
                pos.z += mCarSpacing;
            }
            goalPositions[i] = pos;

        }

        while (t < time) {
            // Clamping t to time makes the last frame use a lerp factor of exactly 1, so each car
            // ends on its goal position and no error builds up over repeated scrolls.
            t = Mathf.Clamp(t += Time.deltaTime, 0, time);

            for (int i = 0; i < mCarItems.Length; ++i) {
                mCarItems[i].mTransform.position = Vector3.Lerp(startPositions[i], goalPositions[i], t / time);
            }
            yield return null;
        }

        mIsCarsScrolling = false;
    }

    private GameObject[] mStarsOn;
    private GameObject[] mStarsOff;

    /// <summary>
    /// Shows a speed rating as three star slots: rating 0 lights one star, 1 lights two and 2
    /// lights three, with each unlit slot showing its off object. Any other rating leaves all six
    /// objects hidden.
    /// </summary>
    private void SetStars(int inGear) {
        foreach (GameObject go in mStarsOn) {
            go.SetActive(false);
        }

        foreach (GameObject go in mStarsOff) {
            go.SetActive(false);
        }

        switch (inGear) {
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

    /// <summary>
    /// Switches screens by activating or deactivating each screen's objects, while Display only
    /// hides or shows them around overlays. The car camera is active only on the car screen.
    /// </summary>
    private void SetMenuState(MenuState inState) {
        mMenuState = inState;

        switch (inState) {
            case MenuState.kTrack:
                mBackButton.SetActive(false);
                mCarRightButton.gameObject.SetActive(false);
                mCarLeftButton.gameObject.SetActive(false);
                mUnlockButton.gameObject.SetActive(false);
                mPlayButton.gameObject.SetActive(false);
                mCarCamera.SetActive(false);
                mTrackButtons.SetActive(true);
                mTrackInfo.SetActive(false);
                mStars.SetActive(false);
                mBackHubButton.SetMode(NoButton.DisplayMode.kOn);
                
                break;
            
            case MenuState.kCar:
                mBackButton.SetActive(true);
                mCarRightButton.gameObject.SetActive(true);
                mCarLeftButton.gameObject.SetActive(true);
                mUnlockButton.gameObject.SetActive(true);
                mPlayButton.gameObject.SetActive(true);
                mCarCamera.SetActive(true);
                mTrackButtons.SetActive(false);
                mTrackInfo.SetActive(true);
                mStars.SetActive(true);
                mBackHubButton.SetMode(NoButton.DisplayMode.kOff);
                break;
        
        }
    }

    /// <summary>
    /// Updates the Unlock and Play pair for the selected car. Config's car prefab and speed rating
    /// are written only for unlocked cars, so while a locked car is shown, Config still holds the
    /// last unlocked one and Play is disabled.
    /// </summary>
    private void SetUnlockButton() {
        if (mCarItems[mCarStat.value].mIsUnlocked.value) {
            mUnlockButton.SetMode(NoButton.DisplayMode.kDisabled);
            mPlayButton.SetMode(NoButton.DisplayMode.kOn);

            Config.sCarPrefabName = mCarItems[mCarStat.value].mPrefabName;
            Config.sCarSpeedRating = mCarItems[mCarStat.value].mSpeedRating;
        }
        else {
            mUnlockButton.SetMode(NoButton.DisplayMode.kOn);
            mPlayButton.SetMode(NoButton.DisplayMode.kDisabled);
            
            mUnlockDownPriceText.text = NoUtil.GetComaSeperatedValue(mCarItems[mCarStat.value].mPrice.ToString());
            mUnlockDownPriceText.Commit();
            
            // The on and down price labels always carry the same formatted text.
            mUnlockOnPriceText.text = mUnlockDownPriceText.text;
            mUnlockOnPriceText.Commit();
        }

        SetStars(mCarItems[mCarStat.value].mSpeedRating);
    }

    /// <summary>
    /// Reports the sum of every track's raw time stat as one score; the report is skipped when no
    /// NoGameCenter instance exists.
    /// </summary>
    private void SubmitTotalTrackTime() {
        float totalTime = 0f;

        for (int i = 0; i < mTrackTimeStats.Length; ++i) {
            totalTime += mTrackTimeStats[i].value;
        }

        if (NoGameCenter.sInstance != null) {
            NoGameCenter.sInstance.ReportScore(totalTime, "redline.rallychamp");
        }
    }

    /// <summary>
    /// Redraws the coin total from the purchase singleton. It is called at start and on every
    /// HandleCoinAmountChanged event.
    /// </summary>
    private void UpdateCoinText() {
        mCoinText.text = NoUtil.GetComaSeperatedValue(InAppPurchase.sInstance.mCoinStat.value.ToString());
        mCoinText.Commit();
    }
	
}
