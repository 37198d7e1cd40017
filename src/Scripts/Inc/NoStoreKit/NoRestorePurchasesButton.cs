/*
 * Subscribes to the sibling NoButton in Start and asks the NoStoreKit singleton to restore
 * purchases on each trigger.
 */
using UnityEngine;

[RequireComponent(typeof(NoButton))]
public class NoRestorePurchasesButton : MonoBehaviour {

	void Start () {

		GetComponent<NoButton>().HandleButtonTriggered += OnButton;

	}

	void OnButton (){

		NoStoreKit.sInstance.RestorePurchases();

	}
}
