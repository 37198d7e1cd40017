/*
 * Keeps pools of GameObjects loaded from a Resources folder, keyed by prefab name. Init fills the
 * prefab table, creates empty active and inactive lists for each name and prewarms copies for
 * prefabs whose NoPoolInstance asks for them. GetGameObject hands out an inactive copy, or builds
 * one, and moves it to the active list. Calling ReturnToPool on the copy's NoPoolInstance
 * deactivates it and moves it back. All three tables share the same keys, which are both the
 * prefab names and the clone names.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NoPool : MonoBehaviour {

	/// <summary>
	/// The first table maps a prefab name to the prefab; the other two map it to a
	/// List&lt;NoPoolInstance&gt;.
	/// </summary>
	private Hashtable mPrefabsTable;
	private Hashtable mInactiveTable;
	private Hashtable mActiveTable;

	public string mResourceDir = string.Empty;



	private void Awake() {

		mPrefabsTable = new Hashtable ();
		mActiveTable = new Hashtable ();
		mInactiveTable = new Hashtable ();

		// With an empty directory the tables stay empty until Init is called.
		if(mResourceDir!=string.Empty){

			Init(mResourceDir);

		}

	}

	public GameObject GetGameObject(string inPrefabName , bool inIsBuildNewOnNull = true){

		// Unknown or blank names log an error and return null.
		if(inPrefabName==null || inPrefabName == string.Empty || !mPrefabsTable.ContainsKey(inPrefabName)){

			if(inPrefabName==null || inPrefabName == string.Empty){
				inPrefabName = "inPrefabNameIsNullOrBlank";
			}


			Debug.LogError("NoPool: no prefab with the name " + inPrefabName + " exists!");
			return null;

		}

		GameObject go = null;

		List<NoPoolInstance> inactive = mInactiveTable[inPrefabName] as List<NoPoolInstance>;
		List<NoPoolInstance> active = mActiveTable[inPrefabName] as List<NoPoolInstance>;

		Object prefab = mPrefabsTable[inPrefabName] as Object;
		
		// The first inactive copy is reused; otherwise a new one is built unless
		// inIsBuildNewOnNull is false. Example: two prewarmed copies serve two calls, and a third
		// call instantiates a new copy, or returns null when the flag is false.
		if(inactive.Count>0){
			
			go = inactive[0].gameObject;
			
		}  
		
		if(go == null){
			
			if(inIsBuildNewOnNull){
			go = Instantiate(prefab);
			}else{
				return null;
			}
			
		}

		// The object is returned still inactive, so the caller must activate it; a newly built
		// copy passes through the inactive list before this move.
		MoveToActiveList(go.GetComponent<NoPoolInstance>(), inPrefabName);

		return go;
		
	}

	public int GetActiveCount(string inPrefabName){

		if(mActiveTable.ContainsKey(inPrefabName)){

			List<NoPoolInstance> active = mActiveTable[inPrefabName] as List<NoPoolInstance>;

			return active.Count;

		}

		return 0;

	}

	public GameObject GetActiveGameObject(int inIndex , string inPrefabName){

		if(mActiveTable.ContainsKey(inPrefabName)){
			
			List<NoPoolInstance> active = mActiveTable[inPrefabName] as List<NoPoolInstance>;

			if(inIndex < active.Count){
			return active[inIndex].gameObject;
			}else{

				return null;
			
			}
			
		}else{
		
			return null;

		}

	}

	public List<string> GetPrefabNames(){

		List<string> names = new List<string>();
		
		Object prefab;

		foreach (DictionaryEntry item in mPrefabsTable) {

			prefab = item.Value as Object;
			names.Add(prefab.name);
						
		}
		
		return names;

	}

	public void Init(string inResourceDir){

		Object[] prefabs = Resources.LoadAll(inResourceDir);

		for (int i=0; i<prefabs.Length; i++) {

			// Hashtable.Add throws on an existing key, so prefab names must be unique and Init can
			// run only once per set of names.
			mPrefabsTable.Add (prefabs[i].name, prefabs[i]);

			mInactiveTable.Add (prefabs[i].name, new List<NoPoolInstance>());

			mActiveTable.Add (prefabs[i].name, new List<NoPoolInstance>());

		}


		GameObject go;
		NoPoolInstance noPoolInstance;


		// Prewarming runs after all tables exist, because Instantiate looks up the inactive list
		// by name.
		for (int i=0; i<prefabs.Length; i++) {

			go = prefabs[i] as GameObject;
			noPoolInstance = go.GetComponent<NoPoolInstance>();

			if(noPoolInstance != null){

				// mInstanceCount copies are built per prefab; with zero, copies are built only on
				// demand.
				for (int j=0; j<noPoolInstance.mInstanceCount; j++) {
					
					Instantiate(prefabs[i]);
					
				}

			}

		}

	}

	private GameObject Instantiate(Object prefab){

		GameObject go = Object.Instantiate(prefab) as GameObject;
		// The clone is renamed to the prefab name so that it matches its table key.
		go.name = prefab.name;


		go.SetActive(false);

		NoPoolInstance noPoolInstance = go.GetComponent<NoPoolInstance>();

		List<NoPoolInstance> inactive = mInactiveTable[prefab.name] as List<NoPoolInstance>;

		// Prefabs without the component get one, so every pooled object can return itself.
		if(noPoolInstance == null){
			noPoolInstance = go.AddComponent<NoPoolInstance>();
		}

		noPoolInstance.key = prefab.name;
		noPoolInstance.HandleReturnToPool += OnInstanceReturned;

		inactive.Add(noPoolInstance);

		return go;

	}

	private void MoveToActiveList(NoPoolInstance inInstance , string inKey){

		List<NoPoolInstance> inactive = mInactiveTable[inKey] as List<NoPoolInstance>;
		List<NoPoolInstance> active = mActiveTable[inKey] as List<NoPoolInstance>;
		
		// Linear search by reference; an instance not in the inactive list is left where it is.
		for (int i = 0; i < inactive.Count; i++) {
			
			if(inactive[i]==inInstance){
				
				active.Add(inactive[i]);
				inactive.RemoveAt(i);
				
				return;
				
			}
			
		}
		
	}

	private void OnInstanceReturned(NoPoolInstance inInstance , string inKey){

		List<NoPoolInstance> inactive = mInactiveTable[inKey] as List<NoPoolInstance>;
		List<NoPoolInstance> active = mActiveTable[inKey] as List<NoPoolInstance>;

		// Deactivates before moving; a copy already returned is no longer in the active list, so
		// it is not added twice.
		if(inInstance.gameObject.activeInHierarchy)
		inInstance.gameObject.SetActive(false);

		for (int i = 0; i < active.Count; i++) {

			if(active[i]==inInstance){

				inactive.Add(active[i]);
				active.RemoveAt(i);

				return;

			}

		}

	}

}
