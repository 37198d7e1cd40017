/*
 * Creates a fixed number of inactive copies of a prefab when the component wakes, and hands out
 * the first copy that is not active in the hierarchy. GetGameObject does not activate what it
 * returns, so the same object comes back again until the caller activates it. Deactivating it
 * frees it for reuse. The static Find methods scan every pool component that FindObjectsOfType
 * returns, looking for a match on the prefab's name or on the pool object's own name.
 */
using UnityEngine;

public class NoGameObjectPool : MonoBehaviour
{
    /*
    ============================================================================
    Sub classes
    ============================================================================
    */
    public enum FindType
    {
        kPrefabName,
        kGameObjectName
    }
    
    /*
    ============================================================================
    Static Functions
    ============================================================================
    */
    static public NoGameObjectPool Find( string inPrefabName )
    {
        // The first match in the order FindObjectsOfType yields wins, so with two pools for one
        // prefab either may come back. Null means no pool matched.
        NoGameObjectPool[] pools = FindObjectsOfType( typeof( NoGameObjectPool ) ) as NoGameObjectPool[];
        for( int i = 0 ; i < pools.Length ; i++ )
        {
            if( pools[i].prefabName == inPrefabName )
            {
                return ( pools[i] );
            }
        }

        return null;
    }

    static public NoGameObjectPool Find( string inString, FindType inFindType )
    {
        NoGameObjectPool[] pools = FindObjectsOfType( typeof( NoGameObjectPool ) ) as NoGameObjectPool[];
        for( int i = 0 ; i < pools.Length ; i++ )
        {
            // The search mode is the same for every element; the switch only chooses which name is
            // compared.
            switch( inFindType )
            {
            case FindType.kPrefabName:
                if( pools[i].prefabName == inString )
                {
                    return ( pools[i] );
                }
                break;
            case FindType.kGameObjectName:
                if( pools[i].name == inString )
                {
                    return ( pools[i] );
                }
                break;
            }
        }
        return null;
    }

    /*
    ============================================================================
    Members
    ============================================================================
    */
    new public GameObject mPrefab;
    /// <summary>
    /// Sets the pool size once in Awake; zero gives an empty pool, so GetGameObject always returns
    /// null.
    /// </summary>
    public int mCount;

    private GameObject[] mGameObjects;

    /*
    ============================================================================
    Properties
    ============================================================================
    */

    public string prefabName
    {
        get
        {
            // Reads mPrefab directly, so a pool without a prefab fails here, including when Find
            // reaches it.
            return ( mPrefab.name );
        }
    }

    /*
    ============================================================================
    Mono functions
    ============================================================================
    */
    void Awake()
    {
        if( mPrefab == null )
        {
            // Only logs; Awake carries on and still tries to instantiate.
            Debug.LogError( "NoGameObjectPool: No Prefab" );
        }

        mGameObjects = new GameObject[mCount];
        for( int i = 0 ; i < mGameObjects.Length ; i++ )
        {
            mGameObjects[i] = Instantiate( mPrefab ) as GameObject;
            // Instantiate adds a clone suffix to the name, so this restores the prefab's name on
            // each copy.
            mGameObjects[i].name = mPrefab.name;
            // Starting inactive marks every copy as free for GetGameObject.
            mGameObjects[i].SetActive(false);
        }
    }
    
    /*
    ============================================================================
    Other functions
    ============================================================================
    */
    public GameObject GetGameObject()
    {
        for( int i = 0 ; i < mGameObjects.Length ; i++ )
        {
            if( false == mGameObjects[i].activeInHierarchy )
            {
                return ( mGameObjects[i] );
            }
        }

        // The pool never grows; once every copy is active, callers get null.
        return null;
    }
    
}
