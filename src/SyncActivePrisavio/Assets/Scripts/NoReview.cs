/*
 * Shows a one-time rating prompt once the app has launched often enough. The first Start in a
 * process adds one to the launch-count stat, and when that reaches mApplicationLaunchCount while
 * the done flag is false, every child object is activated. The accept and decline buttons both
 * hide the children, raise the hide event and set the done flag, so the check in Start fails from
 * then on. Accept also opens the store page for mAndroidBundleId.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Prisavio/Gui/NoReview")]
[RequireComponent (typeof (NoScreenSpace))]

public class NoReview : MonoBehaviour
{
  /** Review action delegate */
  public delegate void OnReviewAction();
  /** Show review event */
  public event OnReviewAction HandleShowReview;
  /** Hide review event */
  public event OnReviewAction HandleHideReview;
  
  public Vector3 mPos = new Vector3(0.5f, 0.5f, 0.0f);
  
  public string mAppId = null;
  public string mAndroidBundleId = "com.prisavio.game";
  
  public NoButton mAcceptButton = null;
  public NoButton mDeclineButton = null;
  
  public NoStatInt mLaunchCountStat = null;
  public NoStatBool mIsReviewedStat = null;
  
  public int mApplicationLaunchCount = 3;
  
  /// <summary>
  /// Static, so only the first NoReview Start in a process counts a launch or can show the prompt;
  /// later scene loads skip both.
  /// </summary>
  private static bool sIsFirstStart = true;
  
  //Variables
  private static readonly string sReviewURLPartA = "itms-apps://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?id=";
  private static readonly string sReviewURLPartB = "&onlyLatestVersion=true&pageNumber=0&sortOrdering=1&type=Purple+Software";
  
  void Awake()
  {
    // Both buttons must be assigned in the inspector; subscribing in Awake has the handlers in
    // place before any press.
    mAcceptButton.HandleButtonTriggered += OnAcceptHit;
    mDeclineButton.HandleButtonTriggered += OnDeclineHit;
  }
  
  IEnumerator Start()
  {
    yield return null;
    
    GetComponent<NoScreenSpace>().SetPos(mPos);
    
    if(sIsFirstStart)
    {
      mLaunchCountStat.SetStat(mLaunchCountStat.value + 1);
    }
    
    //Hide everything
    Hide(false);
    
    //display, if launch count and not yet reviewed
    if(mLaunchCountStat.value >= mApplicationLaunchCount && sIsFirstStart && mIsReviewedStat.value == false)
    {
      // With mApplicationLaunchCount 3, the third launch shows the prompt unless it was already
      // answered.
      Show();
    }
    
    sIsFirstStart = false;
  }
  
  private void Hide( bool inIsBroadcast )
  {
    for(var i = 0; i < transform.childCount; i++)
    {
      transform.GetChild(i).gameObject.SetActive( false );
    }
    if(inIsBroadcast && HandleHideReview != null)
    {
      HandleHideReview();
    }
  }

  //
  // DELEGATES
  //
  private void OnAcceptHit()
  {
    Hide( true );
    mIsReviewedStat.value = true;
    Application.OpenURL("market://details?id=" + mAndroidBundleId);
  }
  
  private void OnDeclineHit()
  {
    Hide( true );
    mIsReviewedStat.value = true;
  }
  
  private void Show()
  {
    for(var i = 0; i < transform.childCount; i++)
    {
      transform.GetChild(i).gameObject.SetActive( true );
    }
    if(HandleShowReview != null)
    {
      HandleShowReview();
    }
  }
}
