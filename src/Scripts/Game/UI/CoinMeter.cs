/*
 * Shows the coin count, starting at "0" and reloading Game's total each time Game reports that the
 * coins changed.
 */
using UnityEngine;

public class CoinMeter : MonoBehaviour 
{
	public tk2dTextMesh mCoinText;
	
	private void Start () 
	{
		mCoinText.text = "0";
		mCoinText.Commit();
		Game.sInstance.HandleCoinsChanged += OnCoinsChanged;
	}
	
	private void OnCoinsChanged()
	{
		mCoinText.text = Game.sInstance.coins.ToString();
		 
		mCoinText.Commit();
	}
}
