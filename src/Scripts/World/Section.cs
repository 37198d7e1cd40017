using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Holds information on all the NoLines (track fences) and colliders (for walls/tunnels) on a Section.
/// Also has all the methods releated to making the Section work in the game...no systems ifso, just itself ;P
/// </summary>
public class Section : MonoBehaviour
{
	// ---- variables to be set in the editor
	
	/// <summary>
    /// Layer that Sections are on. Used to collect all Sections in the scene.
    /// </summary>
    public const int kLayer = 9;

	/// <summary>
	/// Used when the editor needs to collect info about what is to the left/right/center
	/// </summary>
	public const int kCollisionMask = 512;
	
    /// <summary>
    /// Rating used when buidling levels procedurally
    /// </summary>
    public int mGearRating;
	
    public bool mIsCameraLineUnique;
	
    /// <summary>
    /// The camera direction when this section is active (shouldn't change during a section)
    /// </summary>
    public GameCamera.Dir mCameraDir = GameCamera.Dir.kCenter;
	
    /// <summary>
    /// Determines what spawn/other special logic to perform
    /// </summary>
    public Section.Type mType;
	
    /// <summary>
    /// Determines whether to spawn this section (given instance count) or delete it when a track is created
    /// </summary>
    public bool mIsEditor = true;
	
    /// <summary>
    /// Number of times the section can be spawned when a track is made procedurally.
    /// Value is consumed from the section prefab's prototype as it is spawned.
    /// Note that using a value of -1 means it can be spawned infinitely
    /// </summary>
    public int mInstanceCount = 1;
    
	/// <summary>
	/// Reference to the only camera line on the section, if there is one
	/// </summary>
	public NoLine mCameraLine;
    
    /// <summary>
    /// Custom behaviors for modified mGameType and unique spawning
    /// </summary>
    public string mCustomBehavior = string.Empty;
	
	// ---- variables that are set at runtime by the game ...and some by the editor ;P
    /// <summary>
    /// References to any colliders, which are walls
    /// </summary>
    [HideInInspector]
    public Collider[] mColiders = null;
    
    /// <summary>
    /// References to all NoLines on the section, which are fences typically
    /// </summary>
    [HideInInspector]
    public NoLine[] mLines = null;  
    
    /// <summary>
    /// Reference to where other track sections connect
    /// </summary>
    [HideInInspector]
    public Transform mConnector = null;
    
    [HideInInspector]
    public Transform mTransform = null;
    
    /// <summary>
    /// All child objects that represent non-gameplay-specific objects that will be rendered by the world renderer
    /// </summary>
    [HideInInspector]
    public WorldObjectInfo[] mWorldObjectInfos = null;
    
    // ---- private variables

    //  Determines whether the section and all its objects are alive or dead
    private bool mIsActive = false;
    public bool isActive { get { return mIsActive; } }

    //  event for world to know when sections are activated/deactivated by car passing so new ones can be spawned as needed
    public delegate void OnBool(bool inIsActive);
    public event OnBool HandleActivate;
    public event OnBool HandleColActivate;
    public delegate void OnAction();
    public event OnAction HandleBoostActivate;
    
    //  objects (pickups)
    private GameObject mCoin = null;
    private GameObject mGas = null; 
    private GameObject mBoost = null;
    private GameObject mDrift = null;
    public bool isCoinActive { get { if(mCoin != null) { return mCoin.activeSelf; } return false; } }
    public bool isGasActive { get { if(mGas != null) { return mGas.activeSelf; } return false; } }
    public bool isBoostActive { get { if(mBoost != null) { return mBoost.activeSelf; } return false; } }
    public bool isDriftActive { get { if(mDrift != null) { return mDrift.activeSelf; } return false; } }
    
    // dynamic objects, such as moving platforms
    private List<GameObject> mDynamicGameObjects = null;

    // clone objects
    private List<Transform> mGasTransforms = null;
    private List<Transform> mBoostTransforms = null;
    private List<Transform> mCoinTransforms = null;
    private List<Transform> mDriftTransforms = null;

	// ---- initialization
	
	void Awake() 
	{
		mTransform = transform;

        //  create the dynamic objects
        mDynamicGameObjects = new List<GameObject>();
        GameObject dynamicObject = null;
        Transform trans = mTransform.FindChild("WorldObjects");
        Transform ctrans = null;
        // mWorldObjectInfos must be set before Awake runs, because foreach throws on a null array.
        foreach (WorldObjectInfo info in mWorldObjectInfos)
        {
            if (info.mType == WorldObject.Type.kDynamic)
            {
                // mChildIndex counts children of the "WorldObjects" child, not of the section
                // itself.
                ctrans = trans.GetChild(info.mChildIndex);
                dynamicObject = Instantiate(Resources.Load("World/Dynamic/" + info.mName)) as GameObject;
                dynamicObject.SetActive(false);
                dynamicObject.transform.parent = ctrans;
                dynamicObject.transform.position = ctrans.position;
                dynamicObject.transform.rotation = ctrans.rotation;
                mDynamicGameObjects.Add(dynamicObject);
                // This records where the clone sits in mDynamicGameObjects. SetIsActive and the
                // min/max passes look clones up only through this index.
                info.mGameObjectIndex = mDynamicGameObjects.Count - 1;
            }
        }

        //  pickups
        Game g = (Game)FindObjectOfType(typeof(Game));
        // Cow mode takes its gas, boost and coin prefabs from a separate folder. All three pickups
        // always exist, but they start inactive.
        if (g.mMode == Game.Mode.kCow)
        {
            mGas = Instantiate(Resources.Load("World/Cow/Gas")) as GameObject;
            mGas.SetActive(false);
            mGas.transform.parent = mTransform;
            mBoost = Instantiate(Resources.Load("World/Cow/Boost")) as GameObject;
            mBoost.SetActive(false);
            mBoost.transform.parent = mTransform;
            mCoin = Instantiate(Resources.Load("World/Cow/Coin")) as GameObject;
            mCoin.SetActive(false);
            mCoin.transform.parent = mTransform;
        }
        else
        {
            mGas = Instantiate(Resources.Load("World/Dynamic/Gas")) as GameObject;
            mGas.SetActive(false);
            mGas.transform.parent = mTransform;
            mBoost = Instantiate(Resources.Load("World/Dynamic/Boost")) as GameObject;
            mBoost.SetActive(false);
            mBoost.transform.parent = mTransform;
            mCoin = Instantiate(Resources.Load("World/Dynamic/Coin")) as GameObject;
            mCoin.SetActive(false);
            mCoin.transform.parent = mTransform;
        }
        // Only turn sections get a drift pickup. That is why SetDrift and isDriftActive allow for
        // mDrift being null.
        if (mType == Type.kTurnLeft || mType == Type.kTurnRight)
        {
            mDrift = Instantiate(Resources.Load("World/Dynamic/Drift")) as GameObject;
            mDrift.SetActive(false);
            mDrift.transform.parent = mTransform;
        }

        //  fill clone lists
        mGasTransforms = new List<Transform>();
        mBoostTransforms = new List<Transform>();
        mCoinTransforms = new List<Transform>();
        mDriftTransforms = new List<Transform>();
        foreach (WorldObjectInfo info in mWorldObjectInfos)
        {
            // Location markers are matched by exact name. Any other name adds no spawn point.
            if (info.mName == "GasLoc")
            {
                mGasTransforms.Add(info.mTransform);
            }
            else if (info.mName == "BoostLoc")
            {
                mBoostTransforms.Add(info.mTransform);
            }
            else if (info.mName == "CoinLoc")
            {
                mCoinTransforms.Add(info.mTransform);
            }
            else if (info.mName == "DriftLoc")
            {
                mDriftTransforms.Add(info.mTransform);
            }
        }
	}

    /// <summary>
    /// Activates objects in each minimum group, which is identified by the group number of its key
    /// member. This only ever turns objects on. Anything already enabled earlier in SetIsActive
    /// stays on.
    /// </summary>
    private void ActivateDynamicMinObjects()
    {
        List<int> mins = new List<int>();
        foreach (WorldObjectInfo info in mWorldObjectInfos)
        {
            if (info.mType == WorldObject.Type.kDynamic && info.mIsMinimum && info.mIsMinimumKey)
            {
                mins.Add(info.mMinimumGroup);
            }
        }

        List<WorldObjectInfo> infos = new List<WorldObjectInfo>();
        List<bool> isTaken = new List<bool>();
        bool isKey = false;
        float probability = 1f;
        int count = 0;

        foreach (int min in mins)
        {
            foreach (WorldObjectInfo info in mWorldObjectInfos)
            {
                if (info.mType == WorldObject.Type.kDynamic && info.mIsMinimum && info.mMinimumGroup == min)
                {
                    infos.Add(info);
                    isTaken.Add(false);
                    if (info.mIsMinimumKey)
                    {
                        isKey = true;
                        probability = info.mProbability;
                        count = info.mMinimumCount;
                    }
                }
            }

            // A group is skipped entirely if it has fewer members than its count. With count 0
            // nothing is taken. If a group has two key members, it appears twice in mins and is
            // processed twice, and the last key's probability and count apply.
            if (isKey && infos.Count >= count)
            {
                int i = 0;
                while (i < count)
                {
                    for (int j = 0; j < infos.Count; j++)
                    {
                        // Once the objects left are only as many as the count still needs, each of them is taken
                        if (!isTaken[j] && (UnityEngine.Random.Range(0f, 1f) < probability || count - i >= infos.Count - j))
                        {
                            mDynamicGameObjects[infos[j].mGameObjectIndex].SetActive(true);
                            isTaken[j] = true;
                            ++i;
                        }
                    }
                }
            }

            count = 0;
            isKey = false;
            infos.Clear();
            isTaken.Clear();
        }
    }

    private void ActivateDynamicMaxObjects()
    {
        List<int> maximumGroups = new List<int>();
        foreach (WorldObjectInfo info in mWorldObjectInfos)
        {
            if (info.mType == WorldObject.Type.kDynamic && info.mIsMaximum && info.mIsMaximumKey)
            {
                maximumGroups.Add(info.mMaximumGroup);
            }
        }

        List<WorldObjectInfo> infos = new List<WorldObjectInfo>();
        List<bool> isTaken = new List<bool>();
        bool isKey = false;
        float probability = 1f;
        int count = 0;

        foreach (int maximumGroup in maximumGroups)
        {
            foreach (WorldObjectInfo info in mWorldObjectInfos)
            {
                if (info.mType == WorldObject.Type.kDynamic && info.mIsMaximum && info.mMaximumGroup == maximumGroup)
                {
                    infos.Add(info);
                    isTaken.Add(false);
                    if (info.mIsMaximumKey)
                    {
                        isKey = true;
                        probability = info.mProbability;
                        count = info.mMaximumCount;
                    }
                }
            }

            if (isKey && infos.Count >= count)
            {
                int i = 0;
                // Each member gets a single roll in one pass, so anywhere from none up to count
                // members can end up active. The count check runs only after an object is taken,
                // so a count of 0 still allows one. For example, with count 2 and five members, at
                // most 2 are taken.
                for (int j = 0; j < infos.Count; j++)
                {
                    if (!isTaken[j] && UnityEngine.Random.Range(0f, 1f) < probability)
                    {
                        mDynamicGameObjects[infos[j].mGameObjectIndex].SetActive(true);
                        isTaken[j] = true;
                        ++i;
                        if (i >= count)
                        {
                            break;
                        }
                    }
                }
            }

            count = 0;
            isKey = false;
            infos.Clear();
            isTaken.Clear();
        }
    }

    /// <summary>
    /// Will scale the size of the collection by one and freshly add the new element at the end.
    /// </summary>
    /// <param name="inLine"></param>
	public void AddLine(NoLine inLine)
	{
		if(mLines == null)
		{
			mLines = new NoLine[1];
			mLines[0] = inLine;
		}
		else
		{
			// Every call copies the whole array and grows it by exactly one element, so adding n
			// lines costs about n²/2 copies.
			NoLine[] temp = new NoLine[mLines.Length];
			for(int i = 0; i < mLines.Length; i++)
				temp[i] = mLines[i];
				
			mLines = new NoLine[temp.Length + 1];
			for(int i = 0; i < temp.Length; i++)
				mLines[i] = temp[i];
				
			mLines[mLines.Length - 1] = inLine;
		}
	}

    /// <summary>
    /// Will scale the size of the collection by one and freshly add the new element at the end.
    /// </summary>
    /// <param name="inCol"></param>
    public void AddCollider(Collider inCol)
	{
		if(mColiders == null)
		{
			mColiders = new Collider[1];
			mColiders[0] = inCol;
		}
		else
		{
			Collider[] temp = new Collider[mColiders.Length];
			for(int i = 0; i < mColiders.Length; i++)
				temp[i] = mColiders[i];

			mColiders = new Collider[temp.Length + 1];
			for(int i = 0; i < temp.Length; i++)
				mColiders[i] = temp[i];

			mColiders[mColiders.Length - 1] = inCol;
		}
	}
    
    public void AddWorldObjectInfo(WorldObjectInfo inInfo)
    {
        if (mWorldObjectInfos == null)
        {
            mWorldObjectInfos = new WorldObjectInfo[1];
        }
        else
        {
            WorldObjectInfo[] temp = mWorldObjectInfos.Clone() as WorldObjectInfo[];
            mWorldObjectInfos = new WorldObjectInfo[temp.Length + 1];
            temp.CopyTo(mWorldObjectInfos, 0);
        }
        mWorldObjectInfos[mWorldObjectInfos.Length - 1] = inInfo;
    }

	// ---- runtime

    public void SetColState(bool inIsEnabled)
	{
        // mColiders must be non-null here. The event fires after every collider has been set.
        for (int i = 0; i < mColiders.Length; i++)
		{
            mColiders[i].enabled = inIsEnabled;
		}
        if (HandleColActivate != null)
        {
            HandleColActivate.Invoke(inIsEnabled);
        }
	}
    
    public void SetDrift(bool inIsOn)
    {
        if (mDrift == null)
        {
            return;
        }

        mDrift.SetActive(inIsOn);
        if (inIsOn)
        {
            if (mDriftTransforms.Count == 0)
            {
                return;
            }
            int index = UnityEngine.Random.Range(0, mDriftTransforms.Count);
            mDrift.transform.position = mDriftTransforms[index].position;
            mDrift.transform.rotation = mDriftTransforms[index].rotation;
        }
    }
    
    public void SetGas(bool inIsOn)
    {
        mGas.SetActive(inIsOn);
        if (inIsOn)
        {
            if (mGasTransforms.Count == 0)
            {
                return;
            }
            int index = UnityEngine.Random.Range(0, mGasTransforms.Count);
            mGas.transform.position = mGasTransforms[index].position;
            mGas.transform.rotation = mGasTransforms[index].rotation;
        }
    }

    public void SetBoost(bool inIsOn)
    {
        mBoost.SetActive(inIsOn);
        if (inIsOn)
        {
            if (mBoostTransforms.Count == 0)
            {
                return;
            }
            int index = UnityEngine.Random.Range(0, mBoostTransforms.Count);
            mBoost.transform.position = mBoostTransforms[index].position;
            mBoost.transform.rotation = mBoostTransforms[index].rotation;
            // The boost event fires only when a location exists, because the early return above
            // skips it.
            if (HandleBoostActivate != null)
            {
                HandleBoostActivate.Invoke();
            }
        }
    }

    public void SetCoin(bool inIsOn)
    {
        mCoin.SetActive(inIsOn);
        if (inIsOn)
        {
            if (mCoinTransforms.Count == 0)
            {
                return;
            }
            int index = UnityEngine.Random.Range(0, mCoinTransforms.Count);
            mCoin.transform.position = mCoinTransforms[index].position;
            mCoin.transform.rotation = mCoinTransforms[index].rotation;
        }
    }

	/// <summary>
	/// Enables/disables lines, dynamic objects, colliders and pickups based on whether this is active
	/// </summary>
    public void SetIsActive(bool inIsActive)
	{
        mIsActive = inIsActive;
        // Activation does not enable colliders or pickups. Those are switched on only through
        // SetColState, SetGas, SetBoost, SetCoin and SetDrift.
        if (inIsActive)
        {
            if (mCameraLine != null)
            {
                mCameraLine.gameObject.SetActive(true);
            }
            // mLines must be non-null here in both branches. A section with no lines throws.
            for (int i = 0; i < mLines.Length; i++)
            {
                mLines[i].gameObject.SetActive(true);
            }
            foreach (WorldObjectInfo info in mWorldObjectInfos)
            {
                switch (info.mType)
                {
                    case WorldObject.Type.kDynamic:
                        // A random object gets its own roll even if it also belongs to a min or
                        // max group. It can then be activated twice over. Because Range(0,1) can
                        // return 1, a probability of 1 always succeeds.
                        if (info.mIsRandom)
                        {
                            if (UnityEngine.Random.Range(0f, 1f) <= info.mProbability)
                            {
                                mDynamicGameObjects[info.mGameObjectIndex].SetActive(true);
                            }
                        }
                        else if (!info.mIsMinimum && !info.mIsMaximum)
                        {
                            mDynamicGameObjects[info.mGameObjectIndex].SetActive(true);
                        }
                        break;
                }
            }
            // These run after the plain activation pass. A group member that is already active is
            // not seen as taken, so it can still count toward its group's number.
            ActivateDynamicMinObjects();
            ActivateDynamicMaxObjects();
        }
        else
        {
            // An inactive section is parked at (0, -5, 0), whatever position it had before.
            mTransform.position = new Vector3(0f, -5f, 0f);
            if (mCameraLine != null)
            {
                mCameraLine.gameObject.SetActive(false);
            }
            for (int i = 0; i < mLines.Length; i++)
            {
                mLines[i].gameObject.SetActive(false);
            }
            for (int i = 0; i < mDynamicGameObjects.Count; i++)
            {
                mDynamicGameObjects[i].SetActive(false);
            }
            // This fires HandleColActivate(false) before HandleActivate(false) below.
            SetColState(false);

            SetGas(false);
            SetBoost(false);
            SetCoin(false);
            SetDrift(false);
        }
        // Listeners are told only after every object has been switched, so they see the final
        // state.
        if (HandleActivate != null)
        {
            HandleActivate.Invoke(inIsActive);
        }
	}
    
    void Update()
    {
        // Every info is passed to the renderer every frame while the section is active, including
        // dynamic and pickup location entries.
        if (mIsActive && mWorldObjectInfos != null)
        {
            for (int i = 0; i < mWorldObjectInfos.Length; i++)
            {
                WorldRenderer.sInstance.RenderObject(mWorldObjectInfos[i]);
            }
        }
    }

    #region Enums
    // type of section - where it falls in a track loop
    public enum Type { kNormal = 0, kStart = 1, kFinish = 2, kTurnLeft = 3, kTurnRight = 4, kCheckpoint = 5 }
    #endregion
}
