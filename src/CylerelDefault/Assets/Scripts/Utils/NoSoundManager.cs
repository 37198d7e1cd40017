/*
 * Looks up scene AudioSources by their GameObject name and plays, pauses, stops, mutes and retunes
 * them through one shared instance. Awake puts every AudioSource that FindObjectsOfType returns
 * into a list, a name-to-index map and a matching array of transforms, and AddAudioSource extends
 * all three together so the same index fits each one. The Play overloads first pass the name
 * through GetRandomAudioSource, which can swap a configured key for one of its listed source
 * names. They then return silently when the global mute is on or the name is unknown. Awake must
 * run before any other member, because the collections are built there.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

[AddComponentMenu("Prisavio/Sound/NoSoundManager")]
public class NoSoundManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so if several managers exist, the one whose Awake ran last is the one held
	/// here.
	/// </summary>
	public static NoSoundManager sInstance;
	/// <summary>
	/// Static, so it is shared by every instance; it blocks Play and Pause but not Stop, SetVolume,
	/// Pitch or the per-source mute calls.
	/// </summary>
	private static bool sIsMute=false;
	[SerializeField]private bool mIsDebugLog=false;
	
	[Serializable]
	public class RandomSourceDefinition
	{
		public string mKey = "Key";
		public bool mIsRepeatable = false;
		public string[] mAudioSourceNames;
		/// <summary>
		/// Index returned by the last non-repeatable pick; -1 means no pick yet, so the first pick
		/// may choose any entry.
		/// </summary>
		[HideInInspector]public int mLastIndex=-1;
	}
	[SerializeField]private RandomSourceDefinition[] mRandomSourceDefinitions;
	/// <summary>
	/// Used only as a set of keys for a quick membership test before the definitions are scanned.
	/// </summary>
	private Hashtable mRandomSourceKeys;
	
	private List<AudioSource> mAudioSources;
	/// <summary>
	/// With duplicate GameObject names, the later source overwrites the earlier one; for two "Hit"
	/// sources at indexes 0 and 3 the name maps to 3, and index 0 can no longer be reached by name.
	/// </summary>
	private Dictionary<string,int> mAudioSourceIndexes;
	private Transform[] mTransforms;
	
	public string[] audioSourceNames{
		get {
			string[] result = new string[mAudioSources.Count];
			for(int c = 0;c<mAudioSources.Count; c++){result[c] = mAudioSources[c].name;}
			return result;
		}
	}
	
	void Awake() 
	{
		sInstance = this;
		AudioSource[] audioSources = (AudioSource[]) FindObjectsOfType(typeof(AudioSource));
		mAudioSources = new List<AudioSource>();
		for(int a = 0;a<audioSources.Length;a++){mAudioSources.Add(audioSources[a]);}
		
		mAudioSourceIndexes = new Dictionary<string,int>();
		for(int c = 0;c<mAudioSources.Count;c++){mAudioSourceIndexes[mAudioSources[c].name] = c;}
		
		mTransforms = new Transform[mAudioSources.Count];
		for(int c = 0;c<mAudioSources.Count;c++){mTransforms[c]=mAudioSources[c].transform;}			
		
		mRandomSourceKeys = new Hashtable();
		// Hashtable.Add throws ArgumentException if two definitions share the same mKey.
		for(int c=0; c<mRandomSourceDefinitions.Length; c++){
			mRandomSourceKeys.Add(mRandomSourceDefinitions[c].mKey,true);
		}
	}
	
	public void AddAudioSource(AudioSource inSource){
		mAudioSources.Add(inSource);
		// Reusing an existing name points it at the new entry, while the old source stays in the
		// list.
		mAudioSourceIndexes[inSource.name] = mAudioSources.Count-1;
		Array.Resize(ref mTransforms, mAudioSources.Count);
		mTransforms[mAudioSources.Count-1] = inSource.transform;
	}
	
	public Transform GetTransform(string inAudioSourceName)
	{
		if(!mAudioSourceIndexes.ContainsKey(inAudioSourceName)){return null;}
		int audioIndex = mAudioSourceIndexes[inAudioSourceName];
		return mTransforms[audioIndex];
	}
	
	public AudioSource GetAudioSource(string inAudioSourceName)
	{
		if(!mAudioSourceIndexes.ContainsKey(inAudioSourceName)){return null;}
		int audioIndex = mAudioSourceIndexes[inAudioSourceName];
		return mAudioSources[audioIndex];		
	}
	
	/// <summary>
	/// Returns inKey unchanged when it is not a key or its definition has fewer than two names, so
	/// the caller then treats it as a plain source name.
	/// </summary>
	private string GetRandomAudioSource(string inKey){
		if(!mRandomSourceKeys.Contains(inKey)){return inKey;}
		
		for(int c=0; c<mRandomSourceDefinitions.Length; c++){
			if(inKey == mRandomSourceDefinitions[c].mKey){
				if(mRandomSourceDefinitions[c].mAudioSourceNames.Length<2){
					Debug.LogWarning("NoSoundManager: RandomAudioSourceDefinition "+mRandomSourceDefinitions[c].mKey+" needs 2 or more sources");
				}else{
					if(mRandomSourceDefinitions[c].mIsRepeatable){
						// The integer Range excludes its upper bound, so the result runs from 0 to
						// Length-1.
						return mRandomSourceDefinitions[c].mAudioSourceNames[ UnityEngine.Random.Range(0,mRandomSourceDefinitions[c].mAudioSourceNames.Length )];
					}else{
						// Example: with three names and mLastIndex 1, the candidates are {0, 2},
						// so the same name never plays twice in a row.
						List<int> indexes = new List<int>();
						for(int d=0; d<mRandomSourceDefinitions[c].mAudioSourceNames.Length; d++){
							if(d != mRandomSourceDefinitions[c].mLastIndex){indexes.Add(d);}
						}
						int index = indexes[ UnityEngine.Random.Range(0,indexes.Count )];
						mRandomSourceDefinitions[c].mLastIndex = index;
						return mRandomSourceDefinitions[c].mAudioSourceNames[index];
					}
				}
			}				
		}
		return inKey;
	}
	
	/// <summary>
	/// Stops playing sources and sets the global flag; it does not set the per-source mute
	/// property.
	/// </summary>
	public void Mute()
	{
		sIsMute = true;
		for(int a=0;a<mAudioSources.Count;a++){
			if(mAudioSources[a].isPlaying){mAudioSources[a].Stop();}
		}
	}

	/// <summary>
	/// The source keeps playing silently, whatever the global flag says.
	/// </summary>
	public void Mute(string inAudioSourceName)
	{
		if(!mAudioSourceIndexes.ContainsKey(inAudioSourceName)){return;}
		int audioIndex = mAudioSourceIndexes[inAudioSourceName];
		mAudioSources[audioIndex].mute = true;
	}

	public void Pause(string inAudioSourceName)
	{
		if(sIsMute || !mAudioSourceIndexes.ContainsKey(inAudioSourceName))
		{
			if(mIsDebugLog)
			{
				if(sIsMute){Debug.Log("NoSoundManager: sIsMute");}
				else{Debug.Log("NoSoundManager: AudioSource "+inAudioSourceName + " Not Found");}
			}
			return;			
		}
		
		if(mIsDebugLog){Debug.Log("NoSoundManager:Play:"+inAudioSourceName);}
		
		int audioIndex = mAudioSourceIndexes[inAudioSourceName];
		
		AudioSource audioSource = mAudioSources[audioIndex];
		if(audioSource.isPlaying){audioSource.Pause();}
	}
	
	/// <summary>
	/// Does no lookup check, so callers must confirm that the name exists first or the dictionary
	/// throws KeyNotFoundException. A source that is already playing is not restarted.
	/// </summary>
	void PlayAudio(string inAudioSourceName){
		if(mIsDebugLog){Debug.Log("NoSoundManager:Play:"+inAudioSourceName);}
		
		int audioIndex = mAudioSourceIndexes[inAudioSourceName];
		
		AudioSource audioSource = mAudioSources[audioIndex];
		if(!audioSource.isPlaying){audioSource.Play();}		
	}
	
	public void Play(string inAudioSourceName)
	{
		inAudioSourceName = GetRandomAudioSource(inAudioSourceName);
		if(sIsMute || !mAudioSourceIndexes.ContainsKey(inAudioSourceName)){return;}
		PlayAudio(inAudioSourceName);
	}
	
	public void Play(string inAudioSourceName, float inPitch)
	{
		inAudioSourceName = GetRandomAudioSource(inAudioSourceName);
		if(sIsMute || !mAudioSourceIndexes.ContainsKey(inAudioSourceName)){return;}
		
		int audioIndex = mAudioSourceIndexes[inAudioSourceName];
		// The pitch stays on the source and also applies to later plain Play calls.
		mAudioSources[audioIndex].pitch = inPitch;		
		PlayAudio(inAudioSourceName);
	}
	
	public void Play(string inAudioSourceName, Vector3 inPos)
	{
		inAudioSourceName = GetRandomAudioSource(inAudioSourceName);
		if(sIsMute || !mAudioSourceIndexes.ContainsKey(inAudioSourceName)){return;}
		int audioIndex = mAudioSourceIndexes[inAudioSourceName];
		
		// Moves the shared transform, so the source stays at this position afterwards.
		mTransforms[audioIndex].position = inPos;		
		PlayAudio(inAudioSourceName);
	}

	public void Play(string inAudioSourceName, Vector3 inPos, float inPitch)
	{
		inAudioSourceName = GetRandomAudioSource(inAudioSourceName);
		if(sIsMute || !mAudioSourceIndexes.ContainsKey(inAudioSourceName)){return;}
		int audioIndex = mAudioSourceIndexes[inAudioSourceName];

		mTransforms[audioIndex].position = inPos;
		mAudioSources[audioIndex].pitch = inPitch;
		PlayAudio(inAudioSourceName);
	}

	public void SetVolume(string inAudioSourceName, float inVolume)
	{
		if(!mAudioSourceIndexes.ContainsKey(inAudioSourceName)){return;}
		int audioIndex = mAudioSourceIndexes[inAudioSourceName];
		mAudioSources[audioIndex].volume = inVolume;
	}

	public void Stop(string inAudioSourceName){
		if(!mAudioSourceIndexes.ContainsKey(inAudioSourceName)){return;}
		int audioIndex = mAudioSourceIndexes[inAudioSourceName];
		AudioSource audioSource = mAudioSources[audioIndex];
		if(audioSource.isPlaying){audioSource.Stop();}		
	}
	
	public void Pitch(string inAudioSourceName, float inPitch){
		if(!mAudioSourceIndexes.ContainsKey(inAudioSourceName)){return;}
		int audioIndex = mAudioSourceIndexes[inAudioSourceName];
		AudioSource audioSource = mAudioSources[audioIndex];
		audioSource.pitch = inPitch;
	}
	
	/// <summary>
	/// Only clears the flag; sources stopped by Mute stay stopped until they are played again.
	/// </summary>
	public void UnMute()
	{
		sIsMute = false;
	}

	public void UnMute(string inAudioSourceName)
	{
		if(!mAudioSourceIndexes.ContainsKey(inAudioSourceName)){return;}
		int audioIndex = mAudioSourceIndexes[inAudioSourceName];
		mAudioSources[audioIndex].mute = false;
	}

}
