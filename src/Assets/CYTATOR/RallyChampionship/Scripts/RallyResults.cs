/*
 * Shows the end-of-race results panel for map tracks. Start checks Config.sTrackType, which
 * RallyMain sets to kMap. For that type, it hides the panel's children and waits for the game's
 * HandleGameOver event; otherwise it deactivates the whole object. One second after game over, the
 * panel fills in times, stars and coins. Its two buttons leave through the Loader scene, either
 * back into the game or to the rally menu.
 */
using UnityEngine;
using System.Collections;

public class RallyResults : MonoBehaviour {
    private GameObject[] mStars;

    private NoButton mPlayButton;
    private NoButton mMenuButton;

    private tk2dTextMesh mTimeText;
    private tk2dTextMesh mScoreText;
    private tk2dTextMesh mBrakeText;
    private tk2dTextMesh mFinalTimeText;
    private tk2dTextMesh mBestTimeText;
    private tk2dTextMesh mCoinText;

    /// <summary>
    /// Children are found by relative path; a missing one makes GetComponent or gameObject throw
    /// here.
    /// </summary>
    private void Awake() {
        mPlayButton = transform.FindChild("Play").GetComponent<NoButton>();
        mMenuButton = transform.FindChild("Menu").GetComponent<NoButton>();

        mTimeText = transform.FindChild("Time/Result").GetComponent<tk2dTextMesh>();
        mScoreText = transform.FindChild("Score/Result").GetComponent<tk2dTextMesh>();
        mBrakeText = transform.FindChild("Brake/Result").GetComponent<tk2dTextMesh>();
        mFinalTimeText = transform.FindChild("TimeFinal/Result").GetComponent<tk2dTextMesh>();
        mBestTimeText = transform.FindChild("TimeFinal/Best").GetComponent<tk2dTextMesh>();
        mCoinText = transform.FindChild("Coin/Result").GetComponent<tk2dTextMesh>();

        mStars = new GameObject[3];
        mStars[0] = transform.FindChild("Stars/StarOn0").gameObject;
        mStars[1] = transform.FindChild("Stars/StarOn1").gameObject;
        mStars[2] = transform.FindChild("Stars/StarOn2").gameObject;

        mPlayButton.HandleButtonTriggered += OnPlayButton;
        mMenuButton.HandleButtonTriggered += OnMenuButton;
    }

    private void Start() {
        if (Config.sTrackType == Config.TrackType.kMap) {
            Game.sInstance.HandleGameOver += OnGameOver;
            SetIsActive(false);
        }
        else {
            gameObject.SetActive(false);
        }
    }

    private void OnMenuButton() {
        if (Config.sIsSound) {
            NoSoundManager.sInstance.Play("Button");
        }
        Debug.Log("Results: Menu");
        NoLoader.sLevelName = "Rally";
        NoMusic.sInstance.Stop();
        Application.LoadLevel("Loader");
    }

    private void OnPlayButton() {
        if (Config.sIsSound) {
            NoSoundManager.sInstance.Play("Button");
        }
        Debug.Log("Results: Play");
        NoLoader.sLevelName = "Game";
        NoMusic.sInstance.Stop();
        Application.LoadLevel("Loader");
    }

    private void OnGameOver() {
        StartCoroutine(ShowResults());
    }

    /// <summary>
    /// A run counts as finished only if the player is alive with gas left. Otherwise the four run
    /// times read DNF, while the best time is shown either way.
    /// </summary>
    private IEnumerator ShowResults() {
        yield return new WaitForSeconds(1f);
        SetIsActive(true);

        if (Game.sInstance.player.isAlive && Game.sInstance.player.gas > 0) {
            // Game times are scaled by 0.01 before formatting, the same scaling the rally menu
            // applies to stored track times.
            SetTimeText(Game.sInstance.time * .01f, mTimeText);
            SetTimeText(Game.sInstance.timeScore * .01f, mScoreText);
            SetTimeText(Game.sInstance.timeBrake * .01f, mBrakeText);
            SetTimeText(Game.sInstance.timeFinal * .01f, mFinalTimeText);
        }
        else {
            mTimeText.text = "DNF";
            mScoreText.text = "DNF";
            mBrakeText.text = "DNF";
            mFinalTimeText.text = "DNF";
            mTimeText.Commit();
            mScoreText.Commit();
            mBrakeText.Commit();
            mFinalTimeText.Commit();
        }
        SetTimeText(Game.sInstance.timeBest * .01f, mBestTimeText);

        // Star values other than 0 to 3 leave the icons as they were.
        switch (Game.sInstance.stars) {
            case 0:
                mStars[0].SetActive(false);
                mStars[1].SetActive(false);
                mStars[2].SetActive(false);
                break;
            case 1:
                mStars[0].SetActive(true);
                mStars[1].SetActive(false);
                mStars[2].SetActive(false);
                break;
            case 2:
                mStars[0].SetActive(true);
                mStars[1].SetActive(true);
                mStars[2].SetActive(false);
                break;
            case 3:
                mStars[0].SetActive(true);
                mStars[1].SetActive(true);
                mStars[2].SetActive(true);
                break;
        }

        mCoinText.text = Game.sInstance.coins.ToString();
        mCoinText.Commit();
    }

    /// <summary>
    /// Both minutes and seconds are padded to two digits: 1 minute, 5 seconds and digits 2, 3 and 0
    /// give 01:05.230.
    /// </summary>
    private void SetTimeText(float inSeconds, tk2dTextMesh inTextMesh) {
        NoTime time = NoTime.GetTime(inSeconds);

        string minutes = ((time.mMinutes < 10) ? "0" + time.mMinutes : time.mMinutes.ToString());
        string seconds = ((time.mSeconds < 10) ? "0" + time.mSeconds : time.mSeconds.ToString());

        inTextMesh.text = minutes + ":" + seconds + "." + time.mTenths + time.mHundreths + time.mThousanths;
        inTextMesh.Commit();
    }

    /// <summary>
    /// Toggles every direct child, then always hides the GC child, so it stays hidden even when the
    /// panel is shown.
    /// </summary>
    private void SetIsActive(bool inIsActive) {
        for (int i = 0; i < transform.childCount; ++i) {
            transform.GetChild(i).gameObject.SetActive(inIsActive);
        }
        transform.FindChild("GC").gameObject.SetActive(false);
    }

    private void Update() {

    }

}
