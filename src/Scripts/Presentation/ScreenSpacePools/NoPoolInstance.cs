/*
 * Marks a pooled object. mInstanceCount sets how many copies NoPool prewarms, and ReturnToPool
 * raises an event that the pool handles by deactivating the object.
 */
using System;
using UnityEngine;

public class NoPoolInstance : MonoBehaviour {

	public int mInstanceCount = 0;

	/// <summary>
	/// Not serialized, so a clone starts with a null key until NoPool sets it.
	/// </summary>
	[NonSerialized]
	private string mKey;

	public string key {
		get { return mKey; }
		set { mKey = value; }
	}
	
	public delegate void OnObjectString(NoPoolInstance inNoPoolInstance , string inKey);
	public event OnObjectString HandleReturnToPool;
	
	public void ReturnToPool(){
		
		if(HandleReturnToPool!=null){
			HandleReturnToPool(this , mKey);		
		}
		
	}

}
