/*
 * Keeps a GameObject at a position given in the NoScreenSpaceCamera's screen coordinates.
 * UpdatePos maps mPos through the camera to a world position, writes it to the transform and
 * raises HandleUpdatePos with the result. Awake picks up the scene's camera when none is assigned,
 * Start applies the position, and SetPos repositions the object later.
 */
using UnityEngine;

[AddComponentMenu("Prisavio/Gui/NoScreenSpace")]

public class NoScreenSpace : MonoBehaviour 
{
  /** Movement delegate */
  public delegate void OnVector3( Vector3 inPos );
  /** Movement event */
  public event OnVector3 HandleUpdatePos;
  
  public NoScreenSpaceCamera mCamera = null;
  
  public Vector3 mPos = Vector3.zero;
  
  //variables
  private Transform mTransform = null;
  private Vector3 mWorldPos = Vector3.zero;
  
  /// <summary>
  /// UpdatePos can run here because AddComponent on the new, active object has already run Awake
  /// and cached the transform.
  /// </summary>
  public static NoScreenSpace Create( string inName, bool inIsDynamic, NoScreenSpaceCamera inCamera, float inDepth, Vector2 inPos )
  {
    GameObject go = new GameObject(inName);
    
    //add the script and position
    NoScreenSpace script = go.AddComponent<NoScreenSpace>();
    script.mCamera = inCamera;
    script.mPos = inPos;
    
    script.UpdatePos();
    return script;
  }

  void Awake()
  {
    mTransform = transform;
    //automatically find the camera
    NoScreenSpaceCamera cam = FindObjectOfType(typeof(NoScreenSpaceCamera)) as NoScreenSpaceCamera;
    if(cam != null && mCamera == null)
    {
      mCamera = cam;
    }
  }
  
	// Use this for initialization
	void Start () 
  {
    UpdatePos();
	}
  
  public void SetPos( Vector3 inPos )
  {
    mPos = inPos;
    UpdatePos();
  }
  
  public void UpdatePos()
  {
    // Without a camera, nothing moves and no event is raised.
    if(mCamera == null){return;}
    
    mWorldPos = mCamera.GetWorldPos( mPos );
    
    if(mTransform.position != mWorldPos)
    {
      mTransform.position = mWorldPos;
    }
    
    if(HandleUpdatePos != null)
    {
      HandleUpdatePos(mTransform.position);
    }
  }
  
  /// <summary>
  /// Edit-mode variant: it uses transform directly because Awake may not have cached mTransform,
  /// and it raises no event.
  /// </summary>
  public void UpdatePosEditor()
  {
    if(mCamera == null){return;}
    
    mWorldPos = mCamera.GetWorldPosEditor( mPos );
    
    if(transform.position != mWorldPos)
    {
      transform.position = mWorldPos;
    }
  }
}
