/*
 * Loads the scene named mLevel when the sibling NoButton triggers, or when the optional debug key
 * goes down, either at once or after mTriggerDelay seconds through a coroutine.
 */
using UnityEngine;
using System.Collections;

[RequireComponent (typeof (NoButton))]
public class NoButtonLoadLevel : MonoBehaviour 
{
  public string mLevel = "Level";
  public KeyCode mDebugKey = KeyCode.None;  //useful for testing
  public float mTriggerDelay = 0.0f;
  
  void Awake()
  {
    NoButton button = GetComponent(typeof(NoButton)) as NoButton;
    button.HandleButtonTriggered +=OnButton;
    
    if(mDebugKey == KeyCode.None){return;}
    NoKey.AddEvent( mDebugKey, NoKey.Type.kDown, OnButton );
  }
  
  private void Button()
  {
    Application.LoadLevel(mLevel);
  }
  
  //
  // DELEGATES
  //
  private IEnumerator DelayButton()
  {
    yield return new WaitForSeconds(mTriggerDelay);
    Button();
  }

  void OnButton()
  {
    // Only an exact zero loads at once; any other value goes through WaitForSeconds.
    if(mTriggerDelay == 0)
    {
      Button();
    }
    else
    {
      StartCoroutine( DelayButton() );
    }
  }
}
