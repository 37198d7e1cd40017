/*
 * Opens a fixed store search page in the platform's URL handler each time the sibling NoButton
 * triggers.
 */
using UnityEngine;

[RequireComponent (typeof (NoButton))]
public class NoButtonMoreGames : MonoBehaviour 
{
  void Start () 
  {
    NoButton button = GetComponent(typeof(NoButton)) as NoButton;
    button.HandleButtonTriggered +=OnButton;
  }
  
  //
  // DELEGATES
  //
  void OnButton()
  {
    Application.OpenURL("market://search?q=pub:Prisavio");
  }
}
