/*
 * Opens a web page when the sibling NoButton triggers, and does nothing when the device reports no
 * network reachability. The flags are checked in a fixed order, so the first one that is set wins,
 * and mUrl is used only when all three flags are false.
 */
using UnityEngine;
using System.Collections;

[RequireComponent (typeof (NoButton))]
public class NoButtonURL : MonoBehaviour 
{
  public string mUrl = string.Empty;
  
  public bool mIsFacebook = false;
  public bool mIsTwitter = false;
  public bool mIsGoogle = false;
  
  private bool mIsAppLeft = false;
  
  void Awake () 
  {
    NoButton script = GetComponent(typeof(NoButton)) as NoButton;
    script.HandleButtonTriggered += OnButtonTriggered;
  }
  
  //
  // DELEGATES
  //
  private IEnumerator OpenFacebook()
  {
    Application.OpenURL("http://www.facebook.com/prisavio");
    yield return null;
  }

  private IEnumerator OpenTwitter()
  {
    Application.OpenURL("http://www.twitter.com/prisavio");
    yield return null;
  }

  void OnButtonTriggered()
  {
    if(Application.internetReachability != NetworkReachability.NotReachable)
    {
      //Internet available so open the page
      if(mIsFacebook)
      {
        mIsAppLeft = false;
        StartCoroutine( OpenFacebook() );
      }
      else if(mIsTwitter)
      {
        mIsAppLeft = false;
        StartCoroutine( OpenTwitter() );
      }
      else if(mIsGoogle)
      {
        Application.OpenURL ("https://plus.google.com/+Prisavio");
      }
      else if(mUrl != string.Empty)
      {
        Application.OpenURL( mUrl );
      }
    }
  }

  private void OnApplicationPause(bool inIsPause)
  {
    //If this is paused then the app has left the app, e.g. through facebook app
    mIsAppLeft = true;
  }
}
