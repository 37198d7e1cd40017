/*
 * Plays the sound named mAudioSourceName through the NoSoundManager singleton each time the
 * sibling NoButton triggers, and does nothing when no manager exists.
 */
using UnityEngine;

[RequireComponent (typeof (NoButton))]
public class NoButtonSound : MonoBehaviour 
{
  public string mAudioSourceName = "Button";
  
  void Awake () 
  {
    NoButton button = GetComponent(typeof(NoButton)) as NoButton;
    button.HandleButtonTriggered += OnButton;
  }
  
  //
  // DELEGATES
  //
  void OnButton()
  {
    if(NoSoundManager.sInstance != null)
    {
      NoSoundManager.sInstance.Play( mAudioSourceName );
    }
  }
}
