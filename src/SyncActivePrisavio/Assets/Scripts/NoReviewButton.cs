/*
 * On a button press, marks an optional named boolean stat as true, opens the Android market page
 * for the bundle id, then raises HandleReviewed.
 */
using UnityEngine;

[RequireComponent (typeof (NoButton))]

public class NoReviewButton : MonoBehaviour 
{
  /** Action delegate */
  public delegate void OnAction();
  /** Reviewed event */
  public event OnAction HandleReviewed;
  
  public string mAppId = "cubedrallyredline";
  public string mAndroidBundleId = "com.prisavio.redline";
  
  public string mIsReviewedStatKey = string.Empty;
  
  private NoStatBool mIsReviewedStat = null;
  
  void Awake () 
  {
    GetComponent<NoButton>().HandleButtonTriggered += OnButton;
    // An empty key leaves mIsReviewedStat null, so OnButton skips the stat update.
    if(mIsReviewedStatKey != string.Empty)
    {
      mIsReviewedStat = NoStatBool.Find( mIsReviewedStatKey );
    }
  }

  //
  // DELEGATES
  //
  private void OnButton()
  {
    if(mIsReviewedStat != null)
    {
      mIsReviewedStat.SetStat( true, true );
    }
    Application.OpenURL("market://details?id=" + mAndroidBundleId);
    // HandleReviewed is null when nothing has subscribed.
    if(HandleReviewed != null)
    {
      HandleReviewed();
    }
  }
}
