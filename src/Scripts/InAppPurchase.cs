/*
 * Keeps one persistent purchase holder across scenes that owns the coin and unlock stats and turns
 * store transactions into stat changes. Coin stat changes are re-raised as
 * HandleCoinAmountChanged, which the menu scenes use to refresh their coin labels.
 */
using System.Collections.Generic;
using UnityEngine;

public class InAppPurchase : MonoBehaviour
{
	public delegate void OnAction();
	public event OnAction HandleCoinAmountChanged;
	public event OnAction HandleIsRallyUnlockedChaged;
	public event OnAction HandleIsRedlineUnlockedChanged;
	
	public static InAppPurchase sInstance;
	
	public NoStatInt mCoinStat;
	public NoStatBool mIsRallyUnlockedStat;
	public NoStatBool mIsRedlineUnlockedStat;
	public NoStatBool mIsInAppPurchaseMade;
	
	private static Dictionary<string, int> cd;
	
	/// <summary>
	/// The first instance claims sInstance and survives scene loads; any later copy, such as one in
	/// a reloaded scene, destroys itself at once.
	/// </summary>
	private void Awake()
	{
		if( sInstance == null)
		{
			sInstance = this;
			DontDestroyOnLoad(gameObject);
			
			mCoinStat.HandleStatChanged += OnCoinStatChanged;
			mIsInAppPurchaseMade.HandleStatChanged += OnIsInAppPurchaseMade;
		}
		else
		{
			DestroyImmediate(gameObject);
		}
	}

	private void Start()
	{
		NoStoreKit.sInstance.HandleTransactionSuccess += OnTransSuccess;
	}
	
	private void OnIsInAppPurchaseMade(bool hasPurchaseBeenMade)
	{
		if(hasPurchaseBeenMade)
		{
			NoChartboost.sInstance.mIsAdsOn = false;
		}
	}
	
	private void OnCoinStatChanged(int inInt)
	{
		if( HandleCoinAmountChanged != null)
		{
			HandleCoinAmountChanged();	
		}
	}
	
	/// <summary>
	/// Maps the product id to its effect. The four packs add 99, 299, 599 or 999 coins to the
	/// current count and mark a purchase as made, which turns ads off; for example, 50 coins plus
	/// pack1 gives 349. The two unlock ids set the matching unlock stat, and any other id does
	/// nothing.
	/// </summary>
	private void OnTransSuccess( ProductInfo inProductInfo)
	{
		switch( inProductInfo.mProductId)
		{
		case "pack0": 
			mCoinStat.SetStat( mCoinStat.value + 99, true);
			NoMetrics.LogEvent("Coin Pack0 Purchased");
			mIsInAppPurchaseMade.SetStat(true, true);
			break;
		case "pack1": 
			mCoinStat.SetStat( mCoinStat.value + 299, true);		
			NoMetrics.LogEvent("Coin Pack1 Purchased");			
			mIsInAppPurchaseMade.SetStat(true, true);
			break; 
		case "pack2": 
			mCoinStat.SetStat( mCoinStat.value + 599, true);
			NoMetrics.LogEvent("Coin Pack2 Purchased");			
			mIsInAppPurchaseMade.SetStat(true, true);
			break;
		case "pack3": 
			mCoinStat.SetStat( mCoinStat.value + 999, true);
			NoMetrics.LogEvent("Coin Pack3 Purchased");
			mIsInAppPurchaseMade.SetStat(true, true);
			break; 
			
		case "redline.rally": 
			mIsRallyUnlockedStat.SetStat( true, true);
			NoMetrics.LogEvent("Rally Unlocked");			
			break; 
			
		case "rally.redline": 
			mIsRedlineUnlockedStat.SetStat( true, true);
			NoMetrics.LogEvent("Redline Unlocked");	
			break; 
			
		case "android.test.purchased" : 
			break; 
		}
	}
	
}
