/*
 * Buys a product through the NoStoreKit singleton whenever the sibling NoButton triggers, picking
 * an Android test product, an explicit id or a list index.
 */
using UnityEngine;

[RequireComponent(typeof(NoButton))]
[AddComponentMenu("Prisavio/StoreKit/NoStoreKitPurchaseButton")]
public class NoStoreKitPurchase : MonoBehaviour {

	public int mProductIndex = 0;
	public string mProductId = string.Empty;

	public AndroidDebugProductId mAndroidDebugProduct = AndroidDebugProductId.kNone;

	void Awake(){

		GetComponent<NoButton>().HandleButtonTriggered += OnButton;

	}

	void OnButton(){
		
		// Test products are used only when one is chosen here and the store has its debug flag on;
		// otherwise control falls to the id or index below.
		if(mAndroidDebugProduct != AndroidDebugProductId.kNone && NoStoreKit.sInstance.mIsDebugAndroid ){

			switch (mAndroidDebugProduct) {

				case AndroidDebugProductId.kPurchased:					
					NoStoreKit.sInstance.Purchase("android.test.purchased");
					break;

				case AndroidDebugProductId.kCanceled:					
					NoStoreKit.sInstance.Purchase("android.test.canceled");
					break;

				case AndroidDebugProductId.kRefunded:					
					NoStoreKit.sInstance.Purchase("android.test.refunded");
					break;

				case AndroidDebugProductId.kUnavailable:					
					NoStoreKit.sInstance.Purchase("android.test.item_unavailable");
					break;
			}

			return;

		}

		// A non-empty id wins over the index; with both left at their defaults, the first list
		// entry, index 0, is bought.
		if(mProductId!=string.Empty){
			NoStoreKit.sInstance.Purchase(mProductId);
		}else{
			NoStoreKit.sInstance.Purchase(mProductIndex);
		}
		
	}

	public enum AndroidDebugProductId{
		kNone,
		kPurchased,
		kCanceled,
		kRefunded,
		kUnavailable
	}

}
