/*
 * Opens a store search page when the required button on the same object fires, either at once or
 * after mTriggerDelay seconds. The class is marked obsolete with the error flag set, so any code
 * that references it fails to compile.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Prisavio/Gui/NoMoreGames")]
[RequireComponent(typeof(NoButton))]
[System.Obsolete("Please use NoButtonMoreGames", true)]
public class NoMoreGames : MonoBehaviour
{
    /*
    ============================================================================
    Members
    ============================================================================
    */
    public float mTriggerDelay; // to allow button anim
    
    /*
    ============================================================================
    Mono functions
    ============================================================================
    */    
    private void Start()
    {
        NoButton btn = GetComponent<NoButton>();
        // The handler is attached in Start, so the button component must already be on the object;
        // RequireComponent adds it.
        btn.HandleButtonTriggered += new NoButton.OnButtonUp( OnButton );
    }
    
    /*
    ============================================================================
    Delegates
    ============================================================================
    */
    private void Button()
    {
        Application.OpenURL( "market://search?q=pub:Prisavio" );
    }

    private IEnumerator DelayButton()
    {
        // WaitForSeconds uses scaled time, so a time scale of 0 holds back the page from opening.
        yield return new WaitForSeconds( mTriggerDelay );
        Button();
    }
    
    private void OnButton()
    {
        // Only an exact zero skips the coroutine; any other value, even a negative one, goes
        // through WaitForSeconds.
        if( mTriggerDelay == 0.0f )
        {
            Button();
        }
        else
        {
            StartCoroutine( DelayButton() );
        }
    }
}
