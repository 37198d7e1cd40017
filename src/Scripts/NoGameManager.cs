/*
 * Keeps one manager instance per scene and acts as an event hub. Other code calls the Fire*
 * methods to broadcast collision, trigger and generic game messages to whatever subscribed to the
 * matching events. The manager's own Unity callbacks raise HandleFini when it is destroyed and
 * HandleDrawGizmos while gizmos are drawn. The screen-edge properties turn viewport positions into
 * world points through the assigned GUI camera.
 */
using UnityEngine;



public class NoGameManager : MonoBehaviour
{
    /*
    ============================================================================
    Sub Classes
    ============================================================================
    */
    public delegate void OnMessage( params object[] inArgs );
    public delegate void OnTrigger( GameObject inGO, Collider inCol );
    public delegate void OnCollision( GameObject inGO, Collision inCol );
    public delegate void OnGeneric();

    public delegate void OnGameMessage( object[] inArgs );

    /*
    ============================================================================
    Members
    ============================================================================
    */

    new public Camera mGuiCamera;

    public event OnCollision HandleCollisionEnter;
    public event OnCollision HandleCollisionExit;
    public event OnCollision HandleCollisionStay;
    public event OnGeneric HandleDrawGizmos;
    public event OnGeneric HandleFini;
    public event OnTrigger HandleTriggerEnter;
    public event OnTrigger HandleTriggerExit;
    public event OnTrigger HandleTriggerStay;
    /// <summary>
    /// Receives the argument array passed to FireGameMessage unchanged; its layout is up to the
    /// callers.
    /// </summary>
    public event OnGameMessage HandleGameMessage;


    /*
    ============================================================================
    Properties
    ============================================================================
    */
    public Vector3 screenLeft
    {
        // Viewport point (0, 0.5) is the middle of the left edge, and a z of 0 puts the point at
        // zero distance from the camera. mGuiCamera must be assigned, or this throws.
        get
        {
            return ( mGuiCamera.ViewportToWorldPoint( new Vector3( 0.0f, 0.5f, 0.0f ) ) );
        }
    }

    public Vector3 screenRight
    {
        get
        {
            // Works like screenLeft but on the right edge, at viewport x 1.
            return ( mGuiCamera.ViewportToWorldPoint( new Vector3( 1.0f, 0.5f, 0.0f ) ) );
        }
    }

    /*
    ============================================================================
    Static variables
    ============================================================================
    */
    static public NoGameManager  sInstance;

    /*
    ============================================================================
    Mono Functions
    ============================================================================
    */
    void Awake()
    {
        // The first manager to wake claims sInstance. Any later one destroys its whole GameObject
        // at once, which also removes everything else on that object.
        if( sInstance != null )
        {
            DestroyImmediate( gameObject );
        }
        else
        {
            sInstance = this;
        }
    }

    /*
    ============================================================================
    Other Functions
    ============================================================================
    */
    public void FireGameMessage( params object[] inArgs )
    {
        // Each Fire method checks for subscribers first, because invoking a null event throws.
        if( HandleGameMessage != null )
        {
            HandleGameMessage( inArgs );
        }
    }

    /// <summary>
    /// The Fire methods are needed because a C# event can only be raised from inside the class that
    /// declares it.
    /// </summary>
    public void FireCollisionEnter( GameObject inGo, Collision inCol )
    {
        if( HandleCollisionEnter != null )
        {
            HandleCollisionEnter( inGo, inCol );
        }
    }

    public void FireCollisionExit( GameObject inGo, Collision inCol )
    {
        if( HandleCollisionExit != null )
        {
            HandleCollisionExit( inGo, inCol );
        }
    }

    public void FireCollisionStay( GameObject inGo, Collision inCol )
    {
        if( HandleCollisionStay != null )
        {
            HandleCollisionStay( inGo, inCol );
        }
    }

    public void FireTriggerEnter( GameObject inGo, Collider inCol )
    {
        if( HandleTriggerEnter != null )
        {
            HandleTriggerEnter( inGo, inCol );
        }
    }

    public void FireTriggerExit( GameObject inGo, Collider inCol )
    {
        if( HandleTriggerExit != null )
        {
            HandleTriggerExit( inGo, inCol );
        }
    }

    public void FireTriggerStay( GameObject inGo, Collider inCol )
    {
        if( HandleTriggerStay != null )
        {
            HandleTriggerStay( inGo, inCol );
        }
    }

    void OnDestroy()
    {
        // Lets subscribers clean up when this manager is destroyed.
        if( HandleFini != null )
        {
            HandleFini();
        }
    }

    /// <summary>
    /// Unity calls this in the editor while it draws gizmos, so handlers can use Gizmos here, for
    /// example through the NoDebug drawing helpers.
    /// </summary>
    void OnDrawGizmos()
    {
        if( HandleDrawGizmos != null )
        {
            HandleDrawGizmos();
        }
    }
}
