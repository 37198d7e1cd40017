/*
 * Implements a rectangular hit-area button in screen space. It listens to the
 * NoScreenSpaceCamera's input events and tests each position against a box of mSize, centred on
 * the transform plus mOffset. It then switches which NoToggleRenderer set is visible for the
 * normal, hover, pressed and disabled looks. A press inside the box (input down or up, per
 * mIsClickOnDown) raises the three trigger events, marks the button as triggered to block repeats,
 * and clears that mark after mDelay seconds. Toggle buttons swap their on/off renderer references
 * on each press, and a back button also fires its events a frame after Escape goes down.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Prisavio/Gui/NoButton")]
public class NoButton : MonoBehaviour 
{
  /** Button Up delegate */
  public delegate void OnButtonUp();
  /** Button Up Event */
  public event OnButtonUp HandleButtonTriggered;

  /** Button delegate */
  public delegate void OnButton(NoButton inButton);
  /** Button Up Event */
  public event OnButton HandleButtonTriggeredRef;
  
  /** Input delegate */
  public delegate void OnVector(Vector3 inVector);
  /** Input Event */
  public event OnVector HandleButtonTriggeredPos;
  
  /** Mode Changed */
  public delegate void OnButtonModeChanged(DisplayMode inMode);
  /** Mode Changed event */
  public event OnButtonModeChanged HandleModeChanged;
  
  /** The mode */
  public enum DisplayMode
  {
    /** The button displays the disabled graphic. Will not function */
    kDisabled = 0,
    /** Behaves normally */
    kOn,
    /** The button displays nothing. Will not function */
    kOff,
  };
  /// <summary>
  /// When set, Trigger raises no events on a build where Unity reports that a genuine check is
  /// available and the application is not genuine.
  /// </summary>
  public bool mIsGenuineCheck = false;
  public bool mIsToggle = false;
  public bool mIsToggleOnStart = true;
  /// <summary>
  /// Read only once, in Start: true subscribes to the camera's input-down event, false to input-up,
  /// so changing it later has no effect.
  /// </summary>
  public bool mIsClickOnDown = false;
  public bool mIsBackButton = false;
  /// <summary>
  /// When set, Start maps mSize through the camera into world units and treats mOffset as fractions
  /// of the camera size, e.g. offset (0.1, 0) with a camera width of 800 becomes (80, 0).
  /// </summary>
  public bool mIsSizeScreenPercent = false;
  public DisplayMode mMode = DisplayMode.kOn;
  
  /// <summary>
  /// Full width and height of the hit box; a size of (200, 100) accepts points less than 100
  /// horizontally and 50 vertically from the centre.
  /// </summary>
  public Vector2 mSize = Vector2.zero;
  public Vector2 mOffset = Vector2.zero;
  
  /// <summary>
  /// The five renderer sets UpdateDisplay chooses among; any may be null and is then skipped, and
  /// SetToggle rewrites the on, off, over and down references at runtime.
  /// </summary>
  public NoToggleRenderer mOnDisplay = null;
  public NoToggleRenderer mOffDisplay = null;
  public NoToggleRenderer mOverDisplay = null;
  public NoToggleRenderer mDownDisplay = null;
  public NoToggleRenderer mDisabledDisplay = null;
  
  /// <summary>
  /// Seconds the down look stays up and new presses stay blocked; zero or less resets at once
  /// inside Trigger.
  /// </summary>
  public float mDelay = 0.1f;
  
  public GameObject mDisabled = null;
  
  public string mMetricLog = string.Empty;
  
  /// <summary>
  /// Current toggle state, seeded from mIsToggleOnStart in Awake.
  /// </summary>
  private bool mIsToggleOn = true;
  
  //properties
  public bool isToggleOn
  {
    get
    {
      return mIsToggleOn;
    }
    set
    {
      // Writing goes through SetToggle so the renderer references and the display change too, not
      // just the flag.
      SetToggle(value);
    }
  }
  public Vector3 inputPos
  {
    get
    {
      // Last position passed to GetIsContained, whether or not it fell inside the box.
      return mInputPos;
    }
  }
  
  //internal
  private bool mIsInputOver = false;
  private bool mLastIsInputOver = false;
  /// <summary>
  /// True from a press until Reset; while set, hover changes cause no redraw and Trigger ignores
  /// new presses.
  /// </summary>
  private bool mIsButtonTriggered = false;
  
  /// <summary>
  /// Cached half extents used by GetIsContained, recomputed in Start after any screen-percent
  /// conversion.
  /// </summary>
  private float mHalfX = 0;
  private float mHalfY = 0;
  
  private GameObject mGameObject = null;
  
  //toggle subs
  private NoToggleRenderer mOnToggleDisplay = null;
  /// <summary>
  /// Original on/off renderers captured on the first SetToggle call, so later calls can swap them
  /// without losing either.
  /// </summary>
  private NoToggleRenderer mOffToggleDisplay = null;
  
  private Transform mTransform = null;
  private Vector3 mInputPos = Vector3.zero;
  
  /// <summary>
  /// Seeds the toggle state here so the SetToggle call in Start uses the inspector value.
  /// </summary>
  void Awake()
  {
    mHalfX = mSize.x * 0.5f;
    mHalfY = mSize.y * 0.5f;
    
    mTransform = transform;
    
    mGameObject = gameObject;
    
    mIsToggleOn = mIsToggleOnStart;
  }
  
  // Use this for initialization
  void Start () 
  {
    //need to set the renderers...
    UpdateDisplay();
    
    //need to set off/on
    if(mIsToggle)
    {
      // This first SetToggle call also captures the original on/off renderers.
      SetToggle(mIsToggleOn);
    }
    
    if(mIsSizeScreenPercent)
    {
      // The converted values replace the inspector ones, so the half extents are recomputed just
      // below.
      mSize = ConvertSizeToScreenPercent(mSize);
      mOffset = ConvertOffsetToScreenPercent(mOffset);
      
      mHalfX = mSize.x * 0.5f;
      mHalfY = mSize.y * 0.5f;
    }
    
    if(mIsBackButton)
    {
      NoKey.AddEvent( KeyCode.Escape, NoKey.Type.kDown, OnKey );
    }
    
    if(NoScreenSpaceCamera.sInstance == null)
    {
      Debug.LogError("NoButton: There must be a NoScreenSpaceCamera in the scene");
    }
    
    // Hover tracking comes from the position event in both click modes.
    NoScreenSpaceCamera.sInstance.HandleInputPosition += OnNoScreenSpaceInputPosition;
    
    if(mIsClickOnDown)
    {
      NoScreenSpaceCamera.sInstance.HandleInputDown += OnNoScreenSpaceInputUpDown;;
    }
    else
    {
      NoScreenSpaceCamera.sInstance.HandleInputUp += OnNoScreenSpaceInputUpDown;
    }
  }
  
  //Return a converted input for use in the editor
  private Vector2 ConvertSizeToScreenPercent( Vector2 inVec )
  {
    // Maps the box corners, the transform position plus or minus half of mSize, through the camera
    // and returns the world-space span; it reads mSize rather than inVec, and returns inVec
    // unchanged when no NoScreenSpace is present.
    NoScreenSpace script = GetComponent<NoScreenSpace>();
    if(script != null)
    {
      NoScreenSpaceCamera cam = script.mCamera;
      Vector3 pos = transform.position;
      Vector3 start = Vector3.zero;
      Vector3 end = Vector3.zero;
      
      float halfX = (mSize.x * 0.5f);
      float halfY = (mSize.y * 0.5f);
      
      // Outside play mode the camera's editor variants are used, which lets OnDrawGizmos preview
      // the converted box.
      if(Application.isPlaying)
      {
        start = cam.GetWorldPos(new Vector3( pos.x - halfX, pos.y - halfY, 0.0f ));
        end = cam.GetWorldPos(new Vector3( pos.x + halfX, pos.y + halfY, 0.0f ));
      }
      else
      {
        start = cam.GetWorldPosEditor(new Vector3( pos.x - halfX, pos.y - halfY, 0.0f ));
        end = cam.GetWorldPosEditor(new Vector3( pos.x + halfX, pos.y + halfY, 0.0f ));
      }

      inVec.x = end.x - start.x;
      inVec.y = end.y - start.y;
    }
    else
    {
      Debug.LogError("NoButton: Needs a NoScreenSpace on the GameObject if using mIsSizeScreenPercent");
    }
    return inVec;
  }
  
  private Vector2 ConvertOffsetToScreenPercent( Vector2 inVec )
  {
    NoScreenSpace script = GetComponent<NoScreenSpace>();
    if(script != null)
    {
      NoScreenSpaceCamera cam = script.mCamera;
      float width = 0;
      float height = 0;
      
      if(Application.isPlaying)
      {
        width = cam.width;
        height = cam.height;
      }
      else
      {
        width = cam.GetWidthEditor();
        height = cam.GetHeightEditor();
      }

      // The offset is a fraction of the camera size, e.g. 0.25 of a camera height of 400 gives
      // 100; mOffset is read, not inVec.
      inVec.x = width * mOffset.x;
      inVec.y = height * mOffset.y;
    }
    else
    {
      Debug.LogError("NoButton: Needs a NoScreenSpace on the GameObject if using mIsSizeScreenPercent");
    }
    return inVec;
  }
  
  /** Button Triggering */
  private IEnumerator DelayBack()
  {
    // Waits one frame, then raises the three events; unlike Trigger it sets no triggered flag and
    // changes no display.
    yield return null;
    
    if(HandleButtonTriggered != null)
    {
      HandleButtonTriggered();
    }
    if(HandleButtonTriggeredRef != null)
    {
      HandleButtonTriggeredRef(this);
    }
    if(HandleButtonTriggeredPos != null)
    {
      HandleButtonTriggeredPos(mInputPos);
    }
  }
  
  /// <summary>
  /// Strict test against a box centred at position plus mOffset: with centre x 100 and mHalfX 50,
  /// only 50 &lt; x &lt; 150 passes, so points on an edge miss. It also stores the position and
  /// sets mIsInputOver, which Trigger and UpdateDisplay rely on.
  /// </summary>
  private bool GetIsContained( Vector3 inPos )
  {
    Vector3 pos = mTransform.position;
    
    mIsInputOver = false;
    
    mInputPos = inPos;
    
    if( inPos.x < pos.x + mOffset.x + mHalfX && inPos.x > pos.x + mOffset.x - mHalfX )
    {
      if( inPos.y < pos.y + mOffset.y + mHalfY && inPos.y > pos.y + mOffset.y - mHalfY )
      {
        mIsInputOver = true;
        return true;
      }
      return false;
    }
    return false;
  }
  
  /// <summary>
  /// Clears hover and press state so a re-enabled button starts in its normal look.
  /// </summary>
  private void OnEnable()
  {
    mIsInputOver = false;
    mLastIsInputOver = false;
    mIsButtonTriggered = false;
  }
  
  private void OnDisable()
  {
    // A pending Reset is dropped here, and OnEnable clears the triggered flag instead.
    CancelInvoke("Reset");
  }
  
  private void OnDestroy()
  {
    if(mIsBackButton)
    {
      NoKey.RemoveEvent( KeyCode.Escape, NoKey.Type.kDown, OnKey );
    }
    
    if(NoScreenSpaceCamera.sInstance != null)
    {
      NoScreenSpaceCamera.sInstance.HandleInputPosition -= OnNoScreenSpaceInputPosition;
      // Both input events are unsubscribed although Start added only one; removing a handler that
      // was never added leaves a C# event unchanged.
      NoScreenSpaceCamera.sInstance.HandleInputDown -= OnNoScreenSpaceInputUpDown;
      NoScreenSpaceCamera.sInstance.HandleInputUp -= OnNoScreenSpaceInputUpDown;
    }
  }
  
  /// <summary>
  /// Draws the hit box as four scene-view lines; outside play mode it converts screen-percent
  /// values on the fly, while in play mode Start has already converted mSize and mOffset.
  /// </summary>
  private void OnDrawGizmos()
  {
    Vector2 size = mSize;
    Vector2 offset = mOffset;
    if(Application.isPlaying == false)
    {
      //override if within the editor and using screen percents
      if(mIsSizeScreenPercent)
      {
        size = ConvertSizeToScreenPercent(mSize);
        offset = ConvertOffsetToScreenPercent(mOffset);
      }
    }
    
    Vector3 line1 = transform.position;
    Vector3 line2 = transform.position;
    Vector3 line3 = transform.position;
    Vector3 line4 = transform.position;
    
    float halfX = (size.x * 0.5f);
    float halfY = (size.y * 0.5f);
    
    line1.x -= halfX;
    line1.y += halfY;
    
    line2.x += halfX;
    line2.y += halfY;
    
    line3.x += halfX;
    line3.y -= halfY;
    
    line4.x -= halfX;
    line4.y -= halfY;
    
    line1.x += offset.x;
    line2.x += offset.x;
    line3.x += offset.x;
    line4.x += offset.x;
    
    line1.y += offset.y;
    line2.y += offset.y;
    line3.y += offset.y;
    line4.y += offset.y;
    
    Gizmos.DrawLine( line1, line2 );
    Gizmos.DrawLine( line2, line3 );
    Gizmos.DrawLine( line3, line4 );
    Gizmos.DrawLine( line4, line1 );
  }
  
  private void OnKey()
  {
    // Escape is ignored while the object is inactive and fires only in kOn mode, bypassing
    // Trigger's toggle, genuine check and delay.
    if(mGameObject.activeInHierarchy == false){return;}
    
    if(mMode == DisplayMode.kOn)
    {
      StartCoroutine( DelayBack() );
    }
  }
  
  private void OnNoScreenSpaceInputUpDown(Vector3 inVector3, int inId)
  {
    // GetIsContained refreshes mIsInputOver first, which Trigger requires to be true.
    if(GetIsContained( inVector3 ))
    {
      Trigger();
    }
  }
  
  private void OnNoScreenSpaceInputPosition(Vector3 inVector3, int inId)
  {
    // Inactive or disabled buttons clear all interaction state so no old hover or press carries
    // over.
    if(mGameObject.activeInHierarchy == false || mMode == DisplayMode.kDisabled)
    {
      mIsInputOver = false;
      mLastIsInputOver = false;
      mIsButtonTriggered = false;
      return;
    }
    
    GetIsContained( inVector3 );
    
    // Redraws only when the pointer enters or leaves, and not while the down look is showing.
    if(mIsButtonTriggered == false && mIsInputOver != mLastIsInputOver)
    {
      UpdateDisplay();
    }
    
    mLastIsInputOver = mIsInputOver;
  }
  
  /// <summary>
  /// Redraws at once and notifies listeners; in kOff or kDisabled mode Trigger does nothing.
  /// </summary>
  public void SetMode( DisplayMode inMode )
  {
    mMode = inMode;
    UpdateDisplay();
    
    if(HandleModeChanged != null)
    {
      HandleModeChanged(mMode);
    }
  }
  
  public void SetToggle( bool inIsOn )
  {
    //set initial toggles if needed
    if(mOnToggleDisplay == null)
    {
      mOnToggleDisplay = mOnDisplay;
      mOffToggleDisplay = mOffDisplay;
    }
    
    mIsToggleOn = inIsOn;
    if(inIsOn)
    {
      // When on, hover and press reuse the original on renderer; when off, they reuse the original
      // off renderer, so a toggle needs only two graphics.
      mOnDisplay = mOnToggleDisplay;
      mOffDisplay = mOffToggleDisplay;
      
      mOverDisplay = mOnToggleDisplay;
      mDownDisplay = mOnToggleDisplay;
    }
    else
    {
      mOnDisplay = mOffToggleDisplay;
      mOffDisplay = mOnToggleDisplay;
      
      mOverDisplay = mOffToggleDisplay;
      mDownDisplay = mOffToggleDisplay;
    }
    
    UpdateDisplay();
  }
  
  /// <summary>
  /// Called by name through Invoke and CancelInvoke, so renaming it silently breaks the delayed
  /// reset.
  /// </summary>
  private void Reset()
  {
    mIsButtonTriggered = false;
    UpdateDisplay();
  }
  
  private void Trigger()
  {
    // Ignores presses during the delay window and presses outside the box.
    if(mIsButtonTriggered || mIsInputOver == false)
      {return;}
    
    if(mGameObject.activeInHierarchy == false || mMode != DisplayMode.kOn)
      {return;}
    
    if(mIsToggle)
    {
      // Flips the state before raising the events, so handlers read the new value through
      // isToggleOn.
      mIsToggleOn = mIsToggleOn ? false : true;
      SetToggle( mIsToggleOn );
    }
    
    if( mIsGenuineCheck)
    {
      if(Application.genuineCheckAvailable)
      {
        if(Application.genuine == false)
        {
          return;
        }
      }
    }
    
    if(HandleButtonTriggered != null)
    {
      HandleButtonTriggered();
    }
    
    if(HandleButtonTriggeredRef != null)
    {
      HandleButtonTriggeredRef(this);
    }
    
    if(HandleButtonTriggeredPos != null)
    {
      HandleButtonTriggeredPos(mInputPos);
    }
    
    // Makes UpdateDisplay show the down renderer and blocks further presses until Reset runs.
    mIsButtonTriggered = true;
    UpdateDisplay();
    
    //call the reset, allow for animation
    if(mDelay > 0)
    {
      // With mDelay 0.1 the down look shows for a tenth of a second before Reset restores the
      // hover or normal look.
      Invoke("Reset", mDelay);
    }
    else
    {
      Reset();
    }
  }
  
  public void TriggerManually()
  {
    // Forces the hover flag so the box check in Trigger passes; the mode, active and triggered
    // checks still apply.
    mIsInputOver = true;
    Trigger();
  }

  /// <summary>
  /// Switches every set off, then at most one back on: down if triggered, else over if hovered,
  /// else on; kDisabled shows the disabled set and kOff shows nothing. Turning all off first
  /// matters because toggling can point several fields at the same renderer.
  /// </summary>
  private void UpdateDisplay()
  {
    if(mOnDisplay != null)
    {
      mOnDisplay.SetRenderersOff();
    }
    
    if(mOffDisplay != null)
    {
      mOffDisplay.SetRenderersOff();
    }
    
    if(mOverDisplay != null)
    {
      mOverDisplay.SetRenderersOff();
    }
    
    if(mDownDisplay != null)
    {
      mDownDisplay.SetRenderersOff();
    }
    
    if(mDisabledDisplay != null)
    {
      mDisabledDisplay.SetRenderersOff();
    }
    
    switch(mMode)
    {
    case DisplayMode.kOn:
      if(mIsInputOver || mIsButtonTriggered)
      {
        if(mIsButtonTriggered)
        {
          if(mDownDisplay != null)
          {
            mDownDisplay.SetRenderersOn();
          }
        }
        else if(mOverDisplay != null)
        {
          mOverDisplay.SetRenderersOn();
        }
      }
      else
      {
        if(mOnDisplay != null)
        {
          mOnDisplay.SetRenderersOn();
        }
      }
      break;
    case DisplayMode.kOff:
      break;
    case DisplayMode.kDisabled:
      if(mDisabledDisplay != null)
      {
        mDisabledDisplay.SetRenderersOn();
      }
      break;
    }
  }
}
