/*
 * A pickup is a GameObject with a trigger sphere that starts disabled. Activate switches the
 * sphere on, taking its radius from a NoPickupInfo. While the sphere is enabled, anything entering
 * it raises the static HandlePickup event with the pickup and the entering object. Because the
 * event is static, one subscriber hears every pickup.
 */
using UnityEngine;

[AddComponentMenu("Prisavio/Gameplay/NoPickup")]
public class NoPickup : MonoBehaviour
{
    public delegate void OnPickup( NoPickup inPickup, GameObject inGameObject );

    static public event OnPickup HandlePickup;

    private NoPickupInfo mInfo;
    private SphereCollider mSphereCol;
    private Transform mTransform;

    static public NoPickup Create()
    {
        return Create( null );
    }
    
    static public NoPickup Create(NoPickupInfo inInfo)
    {
        NoPickup pickup;
        GameObject gameObject = new GameObject("Pickup");
        // AddComponent runs Awake right away, so the collider already exists before info is set.
        pickup = gameObject.AddComponent<NoPickup>();
        if( inInfo != null )
        {
            // Sets info only; the collider stays disabled until Activate is called.
            pickup.info = inInfo;
        }
        return ( pickup );
    }

    public bool isActive
    {
        get
        {
            // Reflects the collider, not whether info is set, so a pickup made by Create(info)
            // still reports false.
            return ( mSphereCol.enabled );
        }
    }

    public NoPickupInfo info
    {
        get
        {
            return ( mInfo );
        }
        set
        {
            mInfo = value;
        }
    }

    public Vector3 pos
    {
        get
        {
            return ( mTransform.position );
        }
        set
        {
            mTransform.position = value;
        }
    }
    
    void Awake()
    {
        mTransform = transform;
        mSphereCol = gameObject.AddComponent<SphereCollider>();
        mSphereCol.isTrigger = true;
        mSphereCol.enabled = false;
    }

    public void Activate( NoPickupInfo inInfo ) 
    /* assign pickup info, and enable pickup collider */
    {
        if( inInfo == null )
        {
            mInfo = null;
            mSphereCol.enabled = false;
        }
        else
        {
            mInfo = inInfo;
            // The radius is copied when the pickup is activated; assigning a new info later does
            // not resize the sphere.
            mSphereCol.radius = mInfo.radius;
            mSphereCol.enabled = true;
        }
    }

    public void Deactivate() 
    /* clear pickup info, and disable pickup collider */
    {
        mInfo = null;
        mSphereCol.enabled = false;
    }

    /// <summary>
    /// Fires only while the collider is enabled, because disabled colliders get no trigger
    /// callbacks.
    /// </summary>
    void OnTriggerEnter( Collider inCol )
    {
        if( HandlePickup != null )
        {
            HandlePickup( this, inCol.gameObject );
        }
    }
}
