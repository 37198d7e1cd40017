/*
 * Records and plays back keyframed world rotations for the transforms in mControls. mKeys stays
 * sorted by mT: AddKey captures the current pose at mT, and each physics step outside recording
 * writes the interpolation between the keys around mT. Key sets travel as a flat Hashtable through
 * NoJSON, with names like "Key0mT" and "Key0Rotation1w". SaveKeys writes one through NoFile,
 * LoadKeys reads one back, and Awake parses every assigned TextAsset and makes the first one
 * current. Rotation arrays are indexed by control, so a key's controller count has to match
 * mControls.Length.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NoJointAnimation : MonoBehaviour
{
    [Serializable]
    public class NoJointAnimationKey
    {
        public float mT;
        public Quaternion[] mRotations;
        /// <summary>
        /// Array entries start as all-zero quaternions until filled by AddKey or LoadKeys.
        /// </summary>
        public NoJointAnimationKey(int inControllerCount)
        {
            mRotations = new Quaternion[inControllerCount];
        }
    }


    public bool mIsRecording;
    [Range(0.0f, 1.0f)]
    public float mT;
    public Transform[] mControls;

    public TextAsset[] mAnimationFiles;

    float mLastT;

    [SerializeField] List<NoJointAnimationKey> mKeys;
    /// <summary>
    /// Index i holds the i-th non-null entry of mAnimationFiles, so null slots shift later indices
    /// down.
    /// </summary>
    public List<List<NoJointAnimationKey>> mAnimationFileKeys;
    public string mDir = "Animations/";
    public string mName = "Test.txt";

    void Awake()
    {
        // Appends only when ".txt" appears nowhere in the name.
        if (!mName.Contains(".txt"))
        {
            mName += ".txt";
        }

        char[] _chars = mDir.ToCharArray();
        if(_chars[_chars.Length - 1] != '/')
        {
            mDir += "/";
        }

        // Loading all the file keys
        mAnimationFileKeys = new List<List<NoJointAnimationKey>>();
        for(int i = 0; i < mAnimationFiles.Length; i++)
        {
            if(mAnimationFiles[i] != null)
            {
                mAnimationFileKeys.Add(LoadKeys(mAnimationFiles[i]));
            }
        }

        // With no files loaded LoadAnimation returns early and mKeys keeps its serialized value.
        LoadAnimation(0);

    }

    #region Animation Keyframes System

    [ContextMenu("AddKey")]
    public void AddKey()
    {
        if (mKeys == null)
        {
            mKeys = new List<NoJointAnimationKey>();
        }

        NoJointAnimationKey _key = new NoJointAnimationKey(mControls.Length);
        _key.mT = mT;
        bool _isAdded = false;
        if(mKeys.Count == 0)
        {
            mKeys.Add(_key);
        }
        else
        {
            for(int i = 0; i < mKeys.Count; i++)
            {
                // An exact mT match reuses that key so its rotations get overwritten. Otherwise
                // the key goes before the first larger mT: with keys 0.2 and 0.6, adding 0.4
                // inserts at index 1.
                if(mT == mKeys[i].mT)
                {
                    _isAdded = true;
                    _key = mKeys[i];
                    break;
                }
                else if(mT < mKeys[i].mT)
                {
                    _isAdded = true;
                    mKeys.Insert(i, _key);
                    break;
                }
            }
            if(!_isAdded)
            {
                mKeys.Add(_key);
            }
        }

        // Done after placement so that a reused key is refilled with the current pose as well.
        for(int i = 0; i < mControls.Length; i++)
        {
            _key.mRotations[i] = mControls[i].rotation;
        }   
    }

    public void FixedUpdate()
    {
        // Recording stops playback so the controls can be posed by hand.
        if (mIsRecording || mKeys.Count == 0)
        {
            return;
        }

        if (mKeys.Count == 1)
        {
            for (int i = 0; i < mControls.Length; i++)
            {
                mControls[i].rotation = mKeys[0].mRotations[i];
            }
        }
        else if (mT >= mKeys[mKeys.Count - 1].mT)
        {
            for (int i = 0; i < mControls.Length; i++)
            {
                mControls[i].rotation = mKeys[mKeys.Count - 1].mRotations[i];
            }
        }
        else
        {
            // If mT is below the first key no pair matches and no rotation is written.
            for (int i = 0; i < mKeys.Count - 1; i++)
            {
                if (mT >= mKeys[i].mT && mT < mKeys[i+1].mT)
                {
                    for(int j = 0; j < mControls.Length; j++)
                    {
                        // Example: keys at 0.2 and 0.6 with mT 0.5 give a blend factor of 0.3 /
                        // 0.4 = 0.75.
                        mControls[j].rotation = Quaternion.Slerp(mKeys[i].mRotations[j], mKeys[i+1].mRotations[j], (mT - mKeys[i].mT) / (mKeys[i+1].mT - mKeys[i].mT));
                    }
                    break;
                }
            }
        }
        mLastT = mT;
    }

    #endregion

    public void LoadAnimation(int inIndex)
    {
        if(inIndex >= mAnimationFileKeys.Count)
        {
            return;
        }

        mIsRecording = false;
        mT = 0;
        // mKeys refers to the loaded list itself, so later AddKey calls edit that list.
        mKeys = mAnimationFileKeys[inIndex];
    }

    public List<NoJointAnimationKey> LoadKeys(TextAsset inAnimationFile)
    {
        List<NoJointAnimationKey> _keys;

        string _json = inAnimationFile.text;
        Hashtable _HT = NoJSON.JSONDecode(_json) as Hashtable;
        // The counts are read first because every other entry name is built from the key and
        // controller indices.
        int _keyCount = int.Parse(_HT["keysCount"].ToString());
        int _controllerCount = int.Parse(_HT["controllerCount"].ToString());
        string _tempKeyName = string.Empty;

        NoJointAnimationKey _key;
        _keys = new List<NoJointAnimationKey>();

        for(int i = 0; i < _keyCount; i++)
        {
            _tempKeyName = "Key" + i.ToString();
            _key = new NoJointAnimationKey(_controllerCount);
            _key.mT = float.Parse(_HT[_tempKeyName + "mT"].ToString());

            for(int j = 0; j < _key.mRotations.Length; j++)
            {
                _tempKeyName = "Key" + i.ToString() + "Rotation" + j.ToString();
                _key.mRotations[j].w = float.Parse(_HT[_tempKeyName + "w"].ToString());
                _key.mRotations[j].x = float.Parse(_HT[_tempKeyName + "x"].ToString());
                _key.mRotations[j].y = float.Parse(_HT[_tempKeyName + "y"].ToString());
                _key.mRotations[j].z = float.Parse(_HT[_tempKeyName + "z"].ToString());
            }
            _keys.Add(_key);
        }

        return _keys;
    }

    [ContextMenu("Save")]
    public void SaveKeys()
    {
        string _tempKeyName = string.Empty;

        Hashtable _HT = new Hashtable();
        // Hashtable.Add throws on a duplicate name, but the index-based names are unique.
        _HT.Add("keysCount", mKeys.Count); // Keys Count
        _HT.Add("controllerCount", mControls.Length); // Controllers Count

        for(int i = 0; i < mKeys.Count; i++)
        {
            _tempKeyName = "Key" + i.ToString();
            _HT.Add(_tempKeyName + "mT", mKeys[i].mT);

            for(int j = 0; j < mKeys[i].mRotations.Length; j++)
            {
                _tempKeyName = "Key" + i.ToString() + "Rotation" + j.ToString();
                _HT.Add(_tempKeyName + "w", mKeys[i].mRotations[j].w);
                _HT.Add(_tempKeyName + "x", mKeys[i].mRotations[j].x);
                _HT.Add(_tempKeyName + "y", mKeys[i].mRotations[j].y);
                _HT.Add(_tempKeyName + "z", mKeys[i].mRotations[j].z);
            }
        }

        string _json = NoJSON.JSONEncode(_HT);
        NoFile.SaveTextFile(mDir, mName, _json, true);
    }

}
