/*
 * Serializable inspector entry for one store product; NoStoreKit sets mIsAvailable and may replace
 * mProductId with mProductIdAndroid.
 */
using System;
using UnityEngine;

[Serializable]
public class ProductInfo {

	[HideInInspector]
	public bool mIsAvailable = false;

	public string mProductId;
	public string mProductIdAndroid;

	public bool mIsConsumable = true;
	public int mValue = 1;

	public static ProductInfo Create(string inID){

		return new ProductInfo(){ mIsConsumable = true   , mProductId = inID , mIsAvailable = true };

	}

}
