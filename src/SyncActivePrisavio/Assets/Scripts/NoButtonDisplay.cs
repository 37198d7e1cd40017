using UnityEngine;

[AddComponentMenu("Prisavio/Gui/NoButtonDisplay")]

public class NoButtonDisplay : MonoBehaviour 
{
  // Use this for initialization
  void Start () 
  {
    
  }
  
  // Update is called once per frame
  void Update () 
  {

  }
}
