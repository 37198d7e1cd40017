/*
 * Wraps Google in-app billing behind a persistent singleton that gates purchase requests and
 * reports their outcomes through C# events. Start swaps in Android product ids and calls init. The
 * billing-supported callback then queries inventory, and a successful result marks products
 * available, settles owned or refunded items and opens the store. Purchase checks network, billing
 * support, inventory state, a busy flag and product availability in that order before starting a
 * purchase. Consumables are consumed first and reported only from the consume callback, while
 * non-consumables are reported as soon as the purchase succeeds.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

[AddComponentMenu("Prisavio/StoreKit/NoStoreKit")]
public class NoStoreKit : MonoBehaviour {

	/// <summary>
	/// Set by the first Awake; the purchase and restore buttons reach the store only through this
	/// reference, so it must exist before they are pressed.
	/// </summary>
	public static NoStoreKit sInstance;

	/// <summary>
	/// When on, Awake logs a warning and each successful inventory query appends the four
	/// android.test products, so purchase buttons can target them.
	/// </summary>
	public bool mIsDebugAndroid;
	/// <summary>
	/// Chooses which event DebugTransaction raises after its delay.
	/// </summary>
	public DebugTransactionType mDebugTrans;

	/// <summary>
	/// Passed to GoogleIAB.init; when left empty, Start only logs a warning.
	/// </summary>
	public string mIABPublicKey = string.Empty;

	/// <summary>
	/// Edited in the inspector; Start may overwrite each mProductId with its Android id, and
	/// inventory results set mIsAvailable.
	/// </summary>
	public List<ProductInfo> mProductInfos;

	/// <summary>
	/// True only after a successful inventory query; reset when a query fails.
	/// </summary>
	private bool mIsProductListReturned;
	/// <summary>
	/// True from the inventory query until its success or failure callback; meanwhile Purchase
	/// answers Try Again.
	/// </summary>
	private bool mIsProductListProcessing;
	/// <summary>
	/// Set by the billing-support callbacks, or set directly when Start finds no network.
	/// </summary>
	private bool mIsPurchaseAllowed = false;

	/// <summary>
	/// Busy flag: set just before purchaseProduct and cleared by the purchase, consume and debug
	/// result paths, so one transaction runs at a time.
	/// </summary>
	private bool mIsProcessing = false;

	/// <summary>
	/// A product id to buy once inventory arrives; inventory success retries it and inventory
	/// failure reports No List, and both clear it.
	/// </summary>
	private string mPurchaseRequestedProductId = string.Empty;

	public event OnAction HandleTransactionStart;
	public event OnFail HandleTransactionCancel;
	public event OnFail HandleTransactionFail;
	public event OnTransaction HandleTransactionSuccess;
	public event OnTransaction HandleTransactionRefund;

	void Awake(){

		// The first instance becomes the persistent singleton; a later copy, such as one in a
		// reloaded scene, destroys its own GameObject.
		if(sInstance==null){

			sInstance = this;
			DontDestroyOnLoad(gameObject);

			if(mIsDebugAndroid){
				Debug.LogWarning("NoStoreKit: mIsDebugAndroid is ON!");
			}

		}else if(sInstance!=this){
			Destroy(gameObject);
		}

	}

	IEnumerator Start(){

		if(mIABPublicKey == string.Empty){
			Debug.LogWarning("NoStoreKit:IAB Key Not Set");
		}

		// Waits one frame before reading product ids and starting billing.
		yield return null;

		for (int i=0; i<mProductInfos.Count; i++) {

			// An empty Android id keeps the shared id; any other value replaces it, so
			// GetProductIds and Purchase then use the Android id.
			if(mProductInfos[i].mProductIdAndroid!=string.Empty)
				mProductInfos[i].mProductId = mProductInfos[i].mProductIdAndroid;

		}

		GoogleIABManager.billingSupportedEvent += OnIABBillingSupported;
		GoogleIABManager.billingNotSupportedEvent += OnIABBillingNotSupported;

		// Offline, init is skipped, so no inventory query runs; purchases are allowed by flag but
		// still stop at the network or product-list checks.
		if(Application.internetReachability!=NetworkReachability.NotReachable){
			GoogleIAB.init( mIABPublicKey );
		}else{
			mIsPurchaseAllowed = true;
		}

	}

	/// <summary>
	/// Fakes a transaction: after three seconds it raises success, fail or cancel according to
	/// mDebugTrans, then clears the busy flag.
	/// </summary>
	IEnumerator DebugTransaction(string inProductId){

        Debug.Log("NoStoreKit: DebugTransaction");

		yield return new WaitForSeconds(3);

		if(mDebugTrans == DebugTransactionType.kSuccess){

			if(HandleTransactionSuccess!=null){
				HandleTransactionSuccess( GetProductInfo(inProductId) );
			}

		}else if(mDebugTrans == DebugTransactionType.kFail){

			if(HandleTransactionFail!=null){
				HandleTransactionFail("Debug Fail");
			}

		}else if(mDebugTrans == DebugTransactionType.kCancel){
			
			if(HandleTransactionCancel!=null){
				HandleTransactionCancel("Debug Cancel");
			}
			
		}
	
		mIsProcessing = false;

	}

	/// <summary>
	/// Ids in list order, as sent to queryInventory.
	/// </summary>
	string[] GetProductIds(){
	
		string[] ids = new string[mProductInfos.Count];

		for (int i=0; i<mProductInfos.Count; i++) {

			ids[i] = mProductInfos[i].mProductId;

		}

		return ids;

	}

	/// <summary>
	/// Linear search by id; it returns null when no entry matches, and success handlers then
	/// receive that null.
	/// </summary>
	ProductInfo GetProductInfo(string inProductId){

		for (int i=0; i<mProductInfos.Count; i++) {

			if(mProductInfos[i].mProductId == inProductId){

				return mProductInfos[i];

			}


		}

		return null;

	}

	public void Purchase(int inProductIndex){
		
		// An out-of-range index returns without raising any event, not even
		// HandleTransactionStart.
		if(inProductIndex<0 || inProductIndex>=mProductInfos.Count){
			return;
		}
		
		Purchase( mProductInfos[inProductIndex].mProductId );
		
	}

	public void Purchase(string inProductIdentifier){

		// Start is raised before any check, so listeners see it even for requests rejected below
		// and must expect a fail event to follow.
		if(HandleTransactionStart!=null){
			HandleTransactionStart();
		}

		if(Application.internetReachability == NetworkReachability.NotReachable){

			Debug.Log("NoStoreKit:Fail:No Internet");

			if(HandleTransactionFail!=null){
				HandleTransactionFail("No Net");
			}
			
			return;

		}

		if(!mIsPurchaseAllowed){

			Debug.Log("NoStoreKit:Fail:Purchase Not Allowed");

			if(HandleTransactionFail!=null){
				HandleTransactionFail("Locked");
			}
			
			return;

		}

		// While the query is in flight the caller gets Try Again; with no query result at all it
		// gets No Products.
		if(!mIsProductListReturned || mIsProductListProcessing){

			if(mIsProductListProcessing){

				Debug.Log("NoStoreKit:Fail:Product List Processing");

				if(HandleTransactionFail!=null){
					HandleTransactionFail("Try Again");
				}
				return;

			}else{

				Debug.Log("NoStoreKit:Fail:No Product List");

				if(HandleTransactionFail!=null){
					HandleTransactionFail("No Products");
		        }
				return;

			}

		}

		if(mIsProcessing){

			Debug.Log("NoStoreKit:Fail:Busy");

			if(HandleTransactionFail!=null){
				HandleTransactionFail("Busy");
			}

			return;
		}

		ProductInfo productInfo = null;

		// The first entry with a matching id wins.
		for (int i=0; i<mProductInfos.Count; i++) {

			if(mProductInfos[i].mProductId == inProductIdentifier){

				productInfo = mProductInfos[i];
				break;

			}

		}

		// Only products confirmed by the last inventory query, or debug entries built by Create,
		// can be bought.
		if(productInfo == null || !productInfo.mIsAvailable){

			Debug.Log("NoStoreKit:Fail:Product Not Found:" + inProductIdentifier);

			if(HandleTransactionFail!=null){
				HandleTransactionFail("No Product");
			}
			
			return;

		}

		// Set before the call so a second press answers Busy until a result callback clears it.
		mIsProcessing = true;

		GoogleIAB.purchaseProduct(inProductIdentifier);

	}

	public void RestorePurchases(){

	}

	/// <summary>
	/// Billing result events are subscribed while enabled and removed in OnDisable, so a disabled
	/// or destroyed instance gets no callbacks.
	/// </summary>
	void OnEnable(){
		GoogleIABManager.purchaseSucceededEvent += OnPurchaseSucceeded;
		GoogleIABManager.purchaseFailedEvent += OnPurchaseFailed;
		GoogleIABManager.consumePurchaseSucceededEvent += OnConsumePurchaseSucceeded;
		GoogleIABManager.consumePurchaseFailedEvent += OnConsumePurchaseFailed;
		GoogleIABManager.queryInventorySucceededEvent += OnQueryInventorySucceeded;
		GoogleIABManager.queryInventoryFailedEvent += OnQueryInventoryFailed;
	}

	void OnDisable(){
		// Remove all event handlers
		GoogleIABManager.purchaseSucceededEvent -= OnPurchaseSucceeded;
		GoogleIABManager.purchaseFailedEvent -= OnPurchaseFailed;
		GoogleIABManager.consumePurchaseSucceededEvent -= OnConsumePurchaseSucceeded;
		GoogleIABManager.consumePurchaseFailedEvent -= OnConsumePurchaseFailed;
		GoogleIABManager.queryInventorySucceededEvent -= OnQueryInventorySucceeded;
		GoogleIABManager.queryInventoryFailedEvent -= OnQueryInventoryFailed;
	}

	void OnDestroy(){
		GoogleIAB.unbindService();
	}

	void OnIABBillingNotSupported (string obj)
	{
		mIsPurchaseAllowed = false;
	}
	

	void OnIABBillingSupported ()
	{

		// Inventory is queried only once billing is confirmed; the result arrives in
		// OnQueryInventorySucceeded or OnQueryInventoryFailed.
		mIsPurchaseAllowed = true;
		GoogleIAB.queryInventory(GetProductIds());
		mIsProductListProcessing = true;


	}

	void OnConsumePurchaseFailed (string obj)
	{

		if(HandleTransactionFail!=null){
			HandleTransactionFail("Fail");
		}

		mIsProcessing = false;

	}

	/// <summary>
	/// Final step for consumables: the success event fires here rather than in OnPurchaseSucceeded,
	/// and the busy flag clears.
	/// </summary>
	void OnConsumePurchaseSucceeded (GooglePurchase obj)
	{

		Debug.Log("Consume" + obj.purchaseState);

		if(HandleTransactionSuccess!=null){
			HandleTransactionSuccess( GetProductInfo(obj.productId) );
		}

		mIsProcessing = false;
		
	}

	void OnPurchaseFailed (string obj)
	{
		
		if(HandleTransactionFail!=null){
			HandleTransactionFail("Fail");
		}

		mIsProcessing = false;
		
	}

	/// <summary>
	/// Matches by id. A consumable is consumed first, so its success comes from
	/// OnConsumePurchaseSucceeded. An id not in the list does nothing.
	/// </summary>
	void OnPurchaseSucceeded (GooglePurchase obj)
	{
		Debug.Log("Purchase:" + obj.purchaseState);

		for (int i=0; i<mProductInfos.Count; i++) {

			if(obj.productId == mProductInfos[i].mProductId){

				if(mProductInfos[i].mIsConsumable){

					GoogleIAB.consumeProduct(mProductInfos[i].mProductId);

				}else{

					if(HandleTransactionSuccess!=null){
						HandleTransactionSuccess( GetProductInfo(obj.productId) );

						mIsProcessing = false;
					}

				}

				return;
			}

		}


	}

	/// <summary>
	/// Clears both inventory flags, so later purchases answer No Products.
	/// </summary>
	void OnQueryInventoryFailed (string obj)
	{

		Debug.Log("NoStoreKit:QueryInventoryFailed");

		mIsProductListProcessing = false;
		mIsProductListReturned = false;

		if(mPurchaseRequestedProductId!=string.Empty){

			Debug.Log("NoStoreKit:Fail:No Product List");

			mPurchaseRequestedProductId = string.Empty;

			if(HandleTransactionFail!=null){
				HandleTransactionFail("No List");
			}

		}

	}

	void OnQueryInventorySucceeded (List<GooglePurchase> arg1, List<GoogleSkuInfo> arg2)
	{

		if(mIsDebugAndroid){

			mProductInfos.Add( ProductInfo.Create("android.test.purchased") );
			mProductInfos.Add( ProductInfo.Create("android.test.canceled") );
			mProductInfos.Add( ProductInfo.Create("android.test.refunded") );
			mProductInfos.Add( ProductInfo.Create("android.test.item_unavailable") );

		}

		Debug.Log("NoStoreKit:ProcuctAvailableCount:" + arg2.Count);

		// Marks each product the store returned as available; returned ids missing from
		// mProductInfos are ignored.
		for (int i=0; i<arg2.Count; i++ ) {

			Debug.Log("NoStoreKit:ProductAvailable:" + arg2[i].productId);

			for (int j=0; j<mProductInfos.Count; j++ ) {

				if(mProductInfos[j].mProductId == arg2[i].productId){

					mProductInfos[j].mIsAvailable = true;

					break;

				}

			}
		}

		// Owned purchases from the query: purchased consumables are consumed and then reported
		// through the consume callback, purchased non-consumables are reported as successes
		// directly, refunds raise the refund event and cancels are only logged.
		for (int i=0; i<arg1.Count; i++ ) {
		
			for (int j=0; j<mProductInfos.Count; j++ ) {

				if(mProductInfos[j].mProductId == arg1[i].productId){

					switch(arg1[i].purchaseState){

					case GooglePurchase.GooglePurchaseState.Purchased:

						if(mProductInfos[j].mIsConsumable){

							GoogleIAB.consumeProduct(mProductInfos[j].mProductId);

						}else{

							if(HandleTransactionSuccess!=null){
								Debug.Log("NoStoreKit:" + arg1[i].productId + ":Purchased");
								HandleTransactionSuccess( mProductInfos[j] );
							}

						}

						break;

					case GooglePurchase.GooglePurchaseState.Canceled:

						Debug.Log("NoStoreKit:" + arg1[i].productId + ":Canceled");

						break;

					case GooglePurchase.GooglePurchaseState.Refunded:
						
						if(HandleTransactionRefund!=null){
							
							Debug.Log("NoStoreKit:" + arg1[i].productId + ":Refunded");
							HandleTransactionRefund( mProductInfos[j] );

						}
						
						break;
					}

				}

			}

		}

		// Opens the store to Purchase, then sends any pending request back through all of
		// Purchase's checks.
		mIsProductListReturned = true;
		mIsProductListProcessing = false;

		if(mPurchaseRequestedProductId!=string.Empty){

			string requestedProduct = mPurchaseRequestedProductId;
			mPurchaseRequestedProductId = string.Empty;
			Purchase(requestedProduct);

		}


	}

	/// <summary>
	/// Event signatures: no argument for start, an error text for cancel and fail, and the product
	/// entry for success and refund.
	/// </summary>
	public delegate void OnAction();
	public delegate void OnFail(string inError);
	public delegate void OnTransaction(ProductInfo inProductInfo);

	public enum DebugTransactionType{

		kSuccess = 0,
		kFail,
		kCancel

	}

}
