/*
 * When the required button on the same object fires and the device has a network connection, opens
 * one link. The three destination flags are checked in declaration order, and the first one that
 * is set wins. mUrl is used only when no flag is set and mUrl is not empty.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu( "Prisavio/Gui/NoUrlButton")]
[RequireComponent(typeof( NoButton ) )]
public class NoUrlButton : MonoBehaviour
{
    public string  mUrl = string.Empty;
    public bool    mIsFacebook = false;
    public bool    mIsTwitter = false;
    public bool mIsGoogle = false;

    bool mIsAppLeft = false; // true when user leave the app(e.g. open facebook)
    
    void Awake () 
    {
        // The handler is attached in Awake, so it is in place before any Start runs.
        GetComponent<NoButton> ().HandleButtonTriggered += new NoButton.OnButtonUp (OnButtonTriggered);
    }
    
    void OnButtonTriggered () 
    {
        // With no connection, the press does nothing at all.
        if (Application.internetReachability == NetworkReachability.NotReachable) 
        {
            return;
        }

        if (mIsFacebook) 
        {
            // Cleared before the link opens; OnApplicationPause sets it again on both pause and
            // resume, since it ignores inIsPause.
            mIsAppLeft = false;
            StartCoroutine (OpenFacebook ());
        }
        else if (mIsTwitter) 
        {
            mIsAppLeft = false;
            StartCoroutine (OpenTwitter ());
        }
    else if (mIsGoogle)
    {
            Application.OpenURL("https://plus.google.com/+Prisavio");
        }
        else if( mUrl != string.Empty )
        {
            Application.OpenURL( mUrl );
        }
    }

    void OnApplicationPause( bool inIsPause )
    {
        mIsAppLeft = true;
    }

    private IEnumerator OpenFacebook()
    {
        Application.OpenURL( "http://www.facebook.com/prisavio" );

        // Yields once so the method can run as a coroutine.
        yield return null;
    }

    private IEnumerator OpenTwitter()
    {
        Application.OpenURL( "http://www.twitter.com/prisavio" );

        yield return null;
    }

}
