/*
 * Caches the mesh and material of every prefab under Resources/World/Static. Each cache is indexed
 * by load order, with a name-to-index table. Awake fills the caches once, for the first instance.
 * RenderObject then draws static WorldObjectInfo entries by name at their transforms.
 */
using UnityEngine;
using System.Collections;
using System;

public partial class WorldRenderer : MonoBehaviour
{
    // Cached data about prefabs (stuff constant to all instances of one type)
    // Indexed by prefabs list index
    GameObject[] mStaticObjects;
    GameObject[] mDynamicObjects;

    /// <summary>
    /// Maps a prefab name to its index in the static arrays.
    /// </summary>
    Hashtable mStaticIds;
    Hashtable mDynamicIds;

    Mesh[]     mStaticMeshes;
    Material[] mStaticMaterials;

    /// GetStaticObject()
    ///
    /// Returns the static object at given index from Resources/World/Static
    /// or returns null.
    public static GameObject GetStaticObject(Int32 inIndex)
    {
        // Reloads the whole folder on every call; an out-of-range index returns null.
        UnityEngine.Object[] list = Resources.LoadAll("World/Static");
        
        if (inIndex >= 0 && inIndex < list.Length)
        {
            return list[inIndex] as GameObject;
        }
        return null;
    }

    void Awake()
    {
        // Later instances remove only this component, not their GameObject.
        if (sInstance == null)
        {
            LoadObjects();

            sInstance = this;
        }
        else if (sInstance != this)
        {
            DestroyImmediate(this);
        }
    }

    public String GetFirstStaticName()
    {
        // Fails if the folder held no prefabs.
        return mStaticObjects[0].name;
    }
    
    public void LoadObjects()
    {
        UnityEngine.Object[] objList;

        objList = Resources.LoadAll("World/Static");

        GameObject tempGo;
        
        mStaticObjects   = new GameObject[objList.Length];
        mStaticIds       = new Hashtable();

        mStaticMeshes    = new Mesh[objList.Length];
        mStaticMaterials = new Material[objList.Length];

        for(int i = 0; i < mStaticObjects.Length; i++)
        {
            mStaticObjects[i] = objList[i] as GameObject;
            // With a duplicate name, the later index overwrites the earlier one.
            mStaticIds[mStaticObjects[i].name] = i;

            // Each prefab needs a "Vis" child with a MeshFilter and a Renderer, or this loop
            // fails.
            tempGo = mStaticObjects[i].transform.FindChild("Vis").gameObject;

            mStaticMeshes[i] = tempGo.GetComponent<MeshFilter>().sharedMesh;
            mStaticMaterials[i] = tempGo.GetComponent<Renderer>().sharedMaterial;
        }
    }

    public void RenderObject(WorldObjectInfo inInfo)
    {
        if (inInfo.mType == WorldObject.Type.kStatic)
        {
            RenderStatic(inInfo);
        }
    }

    void RenderStatic(WorldObjectInfo inInfo)
    {
        // Names not loaded from the folder are skipped silently.
        if (!mStaticIds.Contains(inInfo.mName))
        {
            return;
        }

        Int32 i = (Int32)mStaticIds[inInfo.mName];

        // DrawMesh draws for the current frame only, so this must run every frame. It draws on
        // layer 0.
        Graphics.DrawMesh(
            mStaticMeshes[i],
            inInfo.mTransform.position,
            inInfo.mTransform.rotation,
            mStaticMaterials[i],
            0);
    }

    void Place(WorldObjectInfo inInfo)
    {

    }
}
