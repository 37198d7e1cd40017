/*
 * Builds a driving track out of pooled Section instances and keeps a moving window of them around
 * the player. Awake starts BuildSectionInstances, which instantiates every needed section
 * inactive, one per frame, while reporting progress. Build then lays out the first stretch, and
 * Ready raises HandleTrackReady. In map mode the sections follow a fixed list of names drawn from
 * one pool. In infinite mode they are drawn at random from pools indexed by gear rating.
 * mActiveSections holds the placed sections in track order, and each player section change retires
 * old ones back to their pools and attaches new ones at the end.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Track : MonoBehaviour
{
    public delegate void OnTrackEvent();
    public event OnTrackEvent HandleTrackReady;

    public delegate void OnTrackLinePos(NoLine inLine, float inPercent);
    public event OnTrackLinePos HandleHighDistanceSectionActivation;

    public delegate void OnTrackFloat(float inFloat);
    public event OnTrackFloat HandleTrackInitProgress;

    /// <summary>
    /// Direction of the last turn placed. In infinite mode a turn in the same direction is
    /// rejected, and the value sets the camera side for new sections.
    /// </summary>
    enum Dir
    {
        kRight,
        kLeft
    }

    private bool mIsSectionColEnabled;  // true = track is using physics

    private bool mIsCheckpointNext;     // True if next activated section is a checkpoint

    private bool mIsCoinDropRequested;
    private bool mIsHighDisPassed;

    /// <summary>
    /// A drift is placed when Random.Range(0f, 1f) is below this value; at 1 nearly every eligible
    /// turn gets one.
    /// </summary>
    private const float kDriftProbability = 1f;
    /// <summary>
    /// Number of cards in the coin deck; a coin is placed only when a drawn card is 0.
    /// </summary>
    private const int kCoinCards = 5;

    // Infinite track
    private Dir mDir;

    /// <summary>
    /// Sum of the camera line distances of the sections built so far. A gas item or boost is placed
    /// each time it passes mNextGasDropDistance, which then moves 150 further. Example: with
    /// sections of 60 each, the sum passes 150 on the third section, and the next threshold becomes
    /// 300.
    /// </summary>
    private float mGasDropDistnace;
    private float mNextGasDropDistance;
    /// <summary>
    /// Running total of line distances that HighDistanceCheck uses to find the section where
    /// Game.sHighDistance is reached.
    /// </summary>
    private float mDistance;
    private float mMapLength;
    private Game.Mode mGameMode;        // Track building is different for mode

    /// <summary>
    /// Index into mMapSectionNames of the next section to place in map mode.
    /// </summary>
    private int mCurrentMapIndex;
    /// <summary>
    /// Counts the infinite sections activated, starting at 1. Whenever it is a multiple of
    /// kCheckpointCount, the checkpoint is tried first.
    /// </summary>
    private int mSectionCount;
    private List<Section> mInactiveMapSections;
    /// <summary>
    /// Pools of unplaced instances. In infinite mode the index is the gear rating. Map mode uses
    /// only index 0, which is also reachable as mInactiveMapSections.
    /// </summary>
    private List<List<Section>> mInactiveSections;  // Inactive sections to pull from
    /// <summary>
    /// Placed sections, oldest first; the last one is where BuildNewSection attaches the next. In
    /// infinite mode the start section is kept outside this list.
    /// </summary>
    private List<Section> mActiveSections;          // Active sections in scene

    private NoProbabilityDeck mGasBoostDeck;
    private NoProbabilityDeck mCoinDeck;

    /// <summary>
    /// The window kept around the player: up to kSectionsBehind sections stay behind it, and the
    /// list is refilled to kSectionsAhead + kSectionsBehind + 1 sections.
    /// </summary>
    const int kSectionsAhead = 5;
    const int kSectionsBehind = 5;

    const int kCheckpointCount = 20;

    const float kGasDropDistance = 150;

    private bool mIsStartActive = true;
    private string[] mMapSectionNames;

    /// <summary>
    /// In infinite mode these single instances are kept outside the pools. If several instances of
    /// one type exist, the last one built is the one stored.
    /// </summary>
    private Section mStartSection;
    private Section mFinishSection;
    private Section mCheckPointSection;

    public float mapLength { get { return mMapLength; } }

    void Awake()
    {
        StartCoroutine(BuildSectionInstances());
    }
    
    /// <summary>
    /// The game mode read here is used when infinite sections are picked, since cow mode caps the
    /// gear. The subscribed handler drives the window of active sections.
    /// </summary>
    void Start()
    {
        mGameMode = Game.sInstance.mMode;
        Game.sInstance.player.HandleSectionChanged += OnPlayerSectionChanged;
    }

    /// <summary>
    /// Takes the first pooled instance whose GameObject name matches, removes it from pool 0,
    /// activates it and appends it to mActiveSections. A turn updates mDir so that the camera side
    /// of the following sections matches.
    /// </summary>
    private Section ActivateMapSection(string inSectionName)
    {
        Section section = null;
        
        for (int i = 0; i < mInactiveSections[0].Count; ++i)
        {
            if (mInactiveSections[0][i].name == inSectionName)
            {
                section = mInactiveSections[0][i];
                mInactiveSections[0].RemoveAt(i);
                break;
            }
        }
        section.SetIsActive(true);
        mActiveSections.Add(section);

        // Set Turn bias to turn direction
        if (section.mType == Section.Type.kTurnRight)
        {
            mDir = Dir.kRight; 
        }
        else if (section.mType == Section.Type.kTurnLeft)
        {
            mDir = Dir.kLeft;
        }
        
        return section;
    }
    
    /// <summary>
    /// Picks a random instance from the gear pools, never a turn in the same direction as the last
    /// turn, and appends it to mActiveSections. Returns null if there are no pools or if no pick
    /// succeeds within 50 tries.
    /// </summary>
    private Section ActivateInfiniteSection()
    {
        // Exit if there are no inactive sections
        if (mInactiveSections.Count == 0) return null;

        bool isSectionActd = false;
        int section;
        int rand = 0;
        int gearNow = 0;
        int maxGear = 0;
        int tries = 0;

        Section newSection = null;

        gearNow = Game.sInstance.player.gear;

        // Cap gear at 3 for cows
        if (mGameMode == Game.Mode.kCow && gearNow > 3)
        {
            gearNow = 3;
        }

        // maxGear is the highest pool index allowed. While the player's gear is below the pool
        // count, each empty pool above the gear (except the last) widens it by one, but the scan
        // stops at the first pool from 0 that still has sections. Example: gear 1 with five pools,
        // where pools 0 to 2 are empty and pool 3 is filled: pool 2 raises maxGear to 2, then pool
        // 3 stops the scan. Otherwise every pool is allowed.
        maxGear = gearNow;

        // Check section with a higher gear rating if all sections are used up
        if (gearNow < mInactiveSections.Count)
        {
            for (int i = 0; i < mInactiveSections.Count; ++i)
            { 
                if (mInactiveSections[i].Count > 0)
                {
                    break;
                }
                else if (i > gearNow && i < mInactiveSections.Count - 1)
                {
                    maxGear++;
                }
            }
        }
        else
        {
            maxGear = mInactiveSections.Count - 1;
        }

        do
        {
            // Use check point once per kCheckpointCount if check point is available
            if (mSectionCount % kCheckpointCount == 0 || mIsCheckpointNext)
            {
                // The flag keeps the checkpoint pending on later tries and later calls while its
                // single instance is still active on the track. Once the checkpoint is placed, the
                // rest of the loop is skipped.
                mIsCheckpointNext = true;
                if (mCheckPointSection.isActive == false)
                {
                    mIsCheckpointNext = false;
                    newSection = mCheckPointSection;
                    isSectionActd = true;
                    mActiveSections.Add(newSection);
                    newSection.SetIsActive(true);
                    break;
                }
            }

            // Get section list
            section = Random.Range(0, maxGear + 1);
            // The integer Random.Range excludes its upper bound, so maxGear + 1 lets pool maxGear
            // be chosen. Picking an empty pool just costs a try.
            if (mInactiveSections[section].Count == 0)
            {
                isSectionActd = false;
            }
            else
            {
                // Get section
                rand = Random.Range(0, mInactiveSections[section].Count);

                // Check for section fit before adding to track
                if (mInactiveSections[section][rand].mType == Section.Type.kTurnLeft && mDir == Dir.kLeft ||
                    mInactiveSections[section][rand].mType == Section.Type.kTurnRight && mDir == Dir.kRight)
                {
                    // Rejecting a turn that matches mDir makes turn directions alternate. Straight
                    // sections between turns do not reset mDir.
                    isSectionActd = false;
                }
                else
                {
                    newSection = mInactiveSections[section][rand];
                    mInactiveSections[section].RemoveAt(rand);
                    mActiveSections.Add(newSection);
                    newSection.SetIsActive(true);

                    // Set Turn bias to turn direction
                    if (newSection.mType == Section.Type.kTurnRight)
                    {
                        mDir = Dir.kRight;
                    }
                    else if (newSection.mType == Section.Type.kTurnLeft)
                    {
                        mDir = Dir.kLeft;
                    }

                    isSectionActd = true;
                }
            }

            tries++;

        } while (isSectionActd == false && tries < 50);

        // New sections get their colliders switched on here only while SetColliders has enabled
        // them.
        if (isSectionActd && mIsSectionColEnabled)
        {
            newSection.SetColState(true);
        }

        if (isSectionActd)
        {
            // A successful pick, including the checkpoint, advances the counter that schedules the
            // next checkpoint.
            mSectionCount++;
        }

        return newSection;
    } 

    /// <summary>
    /// Loads every prefab under Resources/Sections and fills the pools. It yields a frame after
    /// each instance, reports buildCount / sectionCount through HandleTrackInitProgress, and starts
    /// Build once all instances exist.
    /// </summary>
    private IEnumerator BuildSectionInstances()
    {
        string sectionLocation = "Sections";
        Object[] sectionPrefabs = Resources.LoadAll(sectionLocation);

        int gearRating = 0;
        int maxGearRating = 0;
        int sectionCount = 0;
        int buildCount = 0;
        string name = string.Empty;
        GameObject go;

        mInactiveSections = new List<List<Section>>();
        mActiveSections = new List<Section>();
        mGasDropDistnace = 0;
        mNextGasDropDistance = kGasDropDistance;
        mGasBoostDeck = new NoProbabilityDeck(2, 1);
        mCoinDeck = new NoProbabilityDeck(kCoinCards, 1);

        // Starting at 1 means the first section picked is not a checkpoint; the first checkpoint
        // comes when the count reaches 20.
        mSectionCount = 1;

        // Map
        if (Config.sTrackType == Config.TrackType.kMap)
        {
            go = Resources.Load("Maps/" + Config.sMapName) as GameObject;
            TrackMap map = go.GetComponent<TrackMap>();
            mMapSectionNames = map.mSectionNames;
            
            // Create only one group of sections
            mInactiveSections.Add(new List<Section>());
            mInactiveMapSections = mInactiveSections[0];

            // Create a list of the sections needed and count how many times each gets repeated
            Dictionary<string, int> sectionDic = new Dictionary<string,int>();
            List<string> dicKeys = new List<string>();
            for(int i = 0; i < mMapSectionNames.Length; ++i)
            {
                if(!sectionDic.ContainsKey(mMapSectionNames[i]))
                {
                    sectionDic.Add(mMapSectionNames[i], 0);
                    dicKeys.Add(mMapSectionNames[i]);
                }
            }
            // Number of sections that can be in the scene at once
            int range = 11;
            // Each name needs as many instances as it appears within any 11 consecutive map
            // entries. Example: 13 names give windows starting at 0, 1 and 2. With fewer than 11
            // names there is one window over the whole list, so the names [S, A, A, B, A] need
            // three A instances.
            int iterations = mMapSectionNames.Length - range + 1;
            // If not enough sections, limit range
            if(iterations <= 0)
            {
                iterations = 1;
                range = mMapSectionNames.Length;
            }
            
            foreach(string key in dicKeys)
            {
                for(int i = 0; i < iterations; ++i)
                {
                    int count = 0;
                    for (int j = 0; j < range; ++j)
                    {
                        if(mMapSectionNames[j + i] == key)
                        {
                            count++;
                        }
                    }
                    if(count > sectionDic[key])
                    {
                        sectionDic[key] = count;
                    }
                }
            }

            // Instantiate sections
            foreach(KeyValuePair<string,int> pair in sectionDic)
            {
                // The total instance count is used only as the denominator of the progress
                // fraction.
                sectionCount += pair.Value;
            }
            foreach(KeyValuePair<string,int> pair in sectionDic)
            {
                GameObject prefab = null;
                // Finds the prefab named like the map entry by scanning all the loaded resources.
                for (int j = 0; j < sectionPrefabs.Length; ++j)
                {
                    prefab = sectionPrefabs[j] as GameObject;

                    if (pair.Key == prefab.name)
                    {
                        break;
                    }
                }

                if (prefab != null)
                {
                    name = prefab.name;
                    float length = 0;

                    for (int i = 0; i < pair.Value; ++i)
                    {
                        go = Object.Instantiate(prefab) as GameObject;
                        go.name = name;

                        Section section = go.GetComponent<Section>();
                        length = section.mCameraLine.distance;
                        section.SetIsActive(false);
                        mInactiveSections[0].Add(section);

                        buildCount++;
                        if (HandleTrackInitProgress != null)
                        {
                            HandleTrackInitProgress((float)buildCount / (float)sectionCount);
                        }
                        yield return null;
                    }

                    // The map length adds this prefab's camera line distance once for every time
                    // the name occurs in the map.
                    for(int i = 0; i < mMapSectionNames.Length; ++i)
                    {
                        if(mMapSectionNames[i] == name)
                        {
                            mMapLength += length;
                        }
                    }
                }
            }
        }
        else if (Config.sTrackType == Config.TrackType.kInfinite)  // Infinite
        {
            // Gather how many groups are needed
            foreach (Object inst in sectionPrefabs)
            {
                go = inst as GameObject;
                gearRating = go.GetComponent<Section>().mGearRating;

                if (gearRating > maxGearRating)
                {
                    maxGearRating = gearRating;
                }
            }
            // One pool for each gear rating from 0 to the highest found, so a section's rating
            // indexes its pool directly. A rating with no sections leaves an empty pool.
            for (int i = 0; i <= maxGearRating; ++i)
            {
                mInactiveSections.Add(new List<Section>());
            }

            // Get count for progress
            int j = 0;
            while (j < sectionPrefabs.Length)
            {
                go = sectionPrefabs[j] as GameObject;
                Section prefab = go.GetComponent<Section>();
                sectionCount += prefab.mInstanceCount;
                j++;
            }

            for (int m = 0; m < sectionPrefabs.Length; ++m)
            {
                go = sectionPrefabs[m] as GameObject;
                Section prefab = go.GetComponent<Section>();
                name = go.name;

                for (int g = 0; g < prefab.mInstanceCount; ++g)
                {
                    go = Object.Instantiate(sectionPrefabs[m]) as GameObject;
                    go.name = name;
                    Section section = go.GetComponent<Section>();
                    section.SetIsActive(false);

                    // Start, finish and checkpoint instances are held in their own fields and
                    // never pooled, so random picks cannot return them.
                    if(section.mType == Section.Type.kStart)
                    {
                        mStartSection = section;
                    }
                    else if(section.mType == Section.Type.kFinish)
                    {
                        mFinishSection = section;
                    }
                    else if(section.mType == Section.Type.kCheckpoint)
                    {
                        mCheckPointSection = section;
                    }
                    else
                    {
                        mInactiveSections[section.mGearRating].Add(section);
                    }

                    // Track progress
                    buildCount++;
                    if (HandleTrackInitProgress != null)
                    {
                        HandleTrackInitProgress((float)buildCount / (float)sectionCount);
                    }

                    yield return null;
                }
            }
        }
    
        StartCoroutine(Build());
    }
    
    // Arrange sections into a track and activate them for use.
    private IEnumerator Build()
    {
        // Waits until the end of the frame before laying out the sections.
        yield return new WaitForEndOfFrame();

        switch (Config.sTrackType)
        {
            case Config.TrackType.kMap:
                BuildMapTrack();
                break;

            case Config.TrackType.kInfinite:
                BuildInfiniteTrack();
                break;
        }

        StartCoroutine(Ready());
    }

    /// <summary>
    /// Places the first map entry at the origin as the start section, attaches the second, then
    /// builds up to eight more. The cap of the name count minus 2 keeps short maps within the list.
    /// Example: 6 names give len 4, which places indices 2 to 5.
    /// </summary>
    void BuildMapTrack()
    {
        Section section;
        Section newSection;

        // Build first section (always first section in map list)
        section = ActivateMapSection(mMapSectionNames[0]);
        section.mTransform.position = Vector3.zero;
        section.SetIsActive(true);
        section.mCameraDir = GameCamera.Dir.kRight;
        mStartSection = section;
        
        // Always right before first map turn
        newSection = ActivateMapSection(mMapSectionNames[1]);
        mCurrentMapIndex = 2;

        // Setup camera and direction for first turn
        if (newSection.mType == Section.Type.kTurnLeft)
        {
            mDir = Dir.kLeft;
            newSection.mCameraDir = GameCamera.Dir.kLeft;
        }
        else
        {
            newSection.mCameraDir = GameCamera.Dir.kRight;
        }

        // Build new section
        ConnectSections(section, newSection);

        // Build minimum track, Build the initial sections ahead of the player
        int len = 8;
        if (len > mMapSectionNames.Length - 2)
        {
            len = mMapSectionNames.Length - 2;
        }
        for (int i = 0; i < len; ++i)
        {
            BuildNewSection();
        }
    }

    /// <summary>
    /// Places the start section at the origin, then one random section and nine more.
    /// mActiveSections therefore starts with kSectionsAhead + kSectionsBehind sections, while the
    /// start section stays outside it.
    /// </summary>
    void BuildInfiniteTrack()
    {
        Section section;
        Section newSection;

        // Build first section (always the start section)
        section = mStartSection;
        section.mTransform.position = Vector3.zero;
        section.SetIsActive(true);
        section.mCameraDir = GameCamera.Dir.kRight;

        // Always right before first random section
        newSection = ActivateInfiniteSection();

        // Setup camera and direction for first turn
        if (newSection.mType == Section.Type.kTurnLeft)
        {
            mDir = Dir.kLeft;
            newSection.mCameraDir = GameCamera.Dir.kLeft;
        }
        else
        {
            newSection.mCameraDir = GameCamera.Dir.kRight;
        }

        // Build new section
        ConnectSections(section, newSection);

        // Build minimum track,  Build the initial sections ahead of the player
        int len = kSectionsAhead + kSectionsBehind - 1;
        for(int i = 0; i < len; ++i)
        {
            BuildNewSection();
        }
    }

    /// <summary>
    /// Attaches one new section after the last active one and decides its camera side and item. In
    /// map mode nothing is built once the name list is used up.
    /// </summary>
    void BuildNewSection()
    {
        Section currentSection = null;
        Section newSection = null;

        currentSection = mActiveSections[mActiveSections.Count - 1];

        switch (Config.sTrackType)
        {
            case Config.TrackType.kMap:
                if(mCurrentMapIndex >= mMapSectionNames.Length)
                {
                    return;
                }
                newSection = ActivateMapSection(mMapSectionNames[mCurrentMapIndex]);
                mCurrentMapIndex++;
                break;

            case Config.TrackType.kInfinite:
               newSection = ActivateInfiniteSection();
                break;
        }
        ConnectSections(currentSection, newSection);

        // Reset camera direction for the new section
        if (mDir == Dir.kRight)
        {
			newSection.mCameraDir = GameCamera.Dir.kRight;
        }
        else
        {
			newSection.mCameraDir = GameCamera.Dir.kLeft;
        }

        // Center the camera on a turn followed by a turn the other way
        if (currentSection.mType == Section.Type.kTurnLeft && newSection.mType == Section.Type.kTurnRight ||
            currentSection.mType == Section.Type.kTurnRight && newSection.mType == Section.Type.kTurnLeft)
        {
            currentSection.mCameraDir = GameCamera.Dir.kCenter;
        }

        bool hasItem = false;

        // Gas boost, gas, or nothing
        mGasDropDistnace += newSection.mCameraLine.distance;
        // Only one threshold step is taken per section, so a section longer than 150 still gets
        // just one item. The boost deck picks a boost on card 0 and gas otherwise.
        if (mGasDropDistnace > mNextGasDropDistance)
        {
            mNextGasDropDistance += kGasDropDistance;

            if (mGasBoostDeck.GetCard(true) == 0)
            {
                newSection.SetBoost(true);
                hasItem = true;
            }
            else
            {
                newSection.SetGas(true);
                hasItem = true;
            }
        }

        // Drift
        if(newSection.mType == Section.Type.kTurnLeft || newSection.mType == Section.Type.kTurnRight)
        {
            // A drift goes only on a turn that has no gas or boost of its own. The section before
            // it must not be a turn and must have no boost, gas or drift.
            if(hasItem == false && currentSection.isBoostActive == false && currentSection.isGasActive == false &&
                currentSection.isDriftActive == false &&
                currentSection.mType != Section.Type.kTurnLeft && currentSection.mType != Section.Type.kTurnRight &&
                Random.Range(0f, 1f) < kDriftProbability)
            {
                newSection.SetDrift(true);
                hasItem = true;
            }
        }

        // Coin
        if (hasItem == false && mCoinDeck.GetCard(true) == 0)
        {
            // A coin goes only on sections that got no gas, boost or drift.
            newSection.SetCoin(true);
        }
    }

    /// <summary>
    /// Snaps the new section onto the base section's connector, copying its position and rotation.
    /// It also queues a high distance check for the section's camera line until that distance has
    /// been passed.
    /// </summary>
    void ConnectSections(Section inBaseSection, Section inSection)
    {
        inSection.mTransform.position = inBaseSection.mConnector.transform.position;
        inSection.mTransform.rotation = inBaseSection.mConnector.transform.rotation;

        if (mIsHighDisPassed == false)
        {
            StartCoroutine(HighDistanceCheck(inSection.mCameraLine));
        }
    }

    /// <summary>
    /// Retires the oldest section. In map mode it returns to pool 0 for reuse. In infinite mode the
    /// first call only hides the start section, which is not in mActiveSections. Later calls remove
    /// the head of the list and return it to its gear pool. The checkpoint is the exception: it
    /// stays in its own field and can be picked again once it is inactive.
    /// </summary>
    void DeactivateEndSection()
    {
        if (Config.sTrackType == Config.TrackType.kMap)
        {
            mActiveSections[0].SetIsActive(false);
            mInactiveSections[0].Add(mActiveSections[0]);
            mActiveSections.RemoveAt(0);
        }
        else
        {
            if(mStartSection.isActive)
            {
                mStartSection.SetIsActive(false);
            }
            else
            {
                if(mActiveSections[0].mType == Section.Type.kCheckpoint)
                {
                    mCheckPointSection.SetIsActive(false);
                }
                else
                {
                    mActiveSections[0].SetIsActive(false);
                    mInactiveSections[mActiveSections[0].mGearRating].Add(mActiveSections[0]);
                }
                mActiveSections.RemoveAt(0);
            }
        }
    }

    public Section GetStartSection()
    {
        return mStartSection;
    }

    // Finds the next section for the player.
    public Section GetNextSection(Section inSectionBeingExited)
    {
        // Returns the section after the one being exited, in track order. It returns null when
        // that section is the last, is not found, or is the finish. In infinite mode the start
        // section sits outside the list, so leaving it leads to the first active section.
        Section nextSection = null;
        if (Config.sTrackType == Config.TrackType.kMap)
        {
            for (int i = 0; i < mActiveSections.Count; ++i)
            {
                if (mActiveSections[i] == inSectionBeingExited)
                {
                    if (i < mActiveSections.Count - 1)
                    {
                        nextSection = mActiveSections[i + 1];
                        break;
                    }
                }
            }
            return nextSection;
        }
        else if(mStartSection == inSectionBeingExited)
        {
            nextSection = mActiveSections[0];
        }
        else if(mFinishSection == inSectionBeingExited)
        {
            nextSection = null;
        }
        else
        {
            for (int i = 0; i < mActiveSections.Count; ++i)
            {
                if (mActiveSections[i] == inSectionBeingExited)
                {
                    if (i < mActiveSections.Count - 1)
                    {
                        nextSection = mActiveSections[i + 1];
                        break;
                    }
                }
            }
        }
        return nextSection;
    }

    /// <summary>
    /// Maps a hit collider to its section by checking the start section, then the finish section,
    /// then every active section. Returns null when no section owns the collider.
    /// </summary>
    public Section GetSectionFromCollider(Collider inCol)
    {
        bool isFound;

        if(mStartSection.isActive)
        {
            foreach (Collider col in mStartSection.mColiders)
            {
                if (col == inCol)
                {
                    return mStartSection;
                }
            }
        }
        if (mFinishSection != null && mFinishSection.isActive)
        {
            foreach (Collider col in mFinishSection.mColiders)
            {
                if (col == inCol)
                {
                    return mFinishSection;
                }
            }
        }

        for (int i = 0; i < mActiveSections.Count; ++i)
        {
            isFound = false;
            foreach (Collider col in mActiveSections[i].mColiders)
            {
                if (col == inCol)
                {
                    isFound = true;
                    break;
                }
            }

            if (isFound)
            {
                return mActiveSections[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Waits a frame and then until the end of that frame before reading the line's distance. When
    /// the running total reaches Game.sHighDistance on this line, it raises the event with the
    /// fraction of the line where that happens. Example: a total of 900, a line of 200 and a high
    /// distance of 1000 give (1000 - 900) / 200 = 0.5. The passed flag is set only when a handler
    /// is attached.
    /// </summary>
    IEnumerator HighDistanceCheck(NoLine inLine)
    {
        yield return null;
        yield return new WaitForEndOfFrame();

        if (!mIsHighDisPassed)
        {
            float dis = inLine.distance;

            if (mDistance + dis >= Game.sHighDistance)
            {
                if (HandleHighDistanceSectionActivation != null)
                {
                    HandleHighDistanceSectionActivation(
                        inLine, (Game.sHighDistance - mDistance) / dis);
                    mIsHighDisPassed = true;
                }
            }

            mDistance += dis;
        }
    }

    /// <summary>
    /// Called when the player changes sections.
    /// When the infinite track changes
    ///     deactivate sections to see new sections
    ///         and build ahead of player
    /// </summary>
    private void OnPlayerSectionChanged(Section inSection)
    {
        // The start section is not in mActiveSections, so entering it changes nothing.
        if (inSection == mStartSection)
        {
            return;
        }

        // Index of the player's section in the list, or 0 if it is not found.
        int index = 0;
        for (int i = 0; i < mActiveSections.Count; ++i)
        {
            if (inSection == mActiveSections[i])
            {
                index = i;
                break;
            }
        }
        // When index is above kSectionsBehind, this deactivates index - kSectionsBehind sections,
        // leaving kSectionsBehind behind the player. Example: index 7 removes two, which puts the
        // player's section at index 5.
        for (int i = 0; i <= index; ++i)
        {
            if (i > kSectionsBehind)
            {
                DeactivateEndSection();
            }
        }

        // Count is read again on each pass, so sections are added until the list holds
        // kSectionsAhead + kSectionsBehind + 1. Example: with 8 left, passes 9, 10 and 11 each
        // build one, ending at 11. Map mode may stop short when its list ends.
        for (int i = 0; i < kSectionsAhead + kSectionsBehind + 2; ++i)
        {
            if (i > mActiveSections.Count)
            {
                BuildNewSection();
            }
        }
    }

    /// <summary>
    /// Waits for the end of the frame after the layout before raising HandleTrackReady.
    /// </summary>
    private IEnumerator Ready()
    {
        yield return new WaitForEndOfFrame();
        if (HandleTrackReady != null)
        {
            HandleTrackReady();
        }
    }

    /// <summary>
    /// Stores the setting so ActivateInfiniteSection can switch on colliders for sections added
    /// later. It also applies the setting now to the active start and finish sections and to every
    /// listed section.
    /// </summary>
    public void SetColliders(bool inIsEnabled)
    {
        mIsSectionColEnabled = inIsEnabled;

        if (mStartSection != null)
        {
            if (mStartSection.isActive)
            {
                mStartSection.SetColState(inIsEnabled);
            }
        }
        if (mFinishSection != null)
        {
            if (mFinishSection.isActive)
            {
                mFinishSection.SetColState(inIsEnabled);
            }
        }

        for (int i = 0; i < mActiveSections.Count; ++i)
        {
            mActiveSections[i].SetColState(inIsEnabled);
        }
    }
}
