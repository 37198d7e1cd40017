/*
 * Shows the status of a store purchase by listening to NoStoreKit transaction events. Awake
 * subscribes four handlers and OnDestroy removes the same four. A transaction start hides the menu
 * objects and shows a Processing message with animated dots. Success, failure or cancel replaces
 * the message, stops the dots and, one second later, brings the menu back and hides both texts.
 * Display moves the panel between two fixed screen positions, and the close button calls it with
 * false.
 */
using UnityEngine;
using System.Collections;

public class CoinPopup : MonoBehaviour
{
    /// <summary>
    /// Hidden while a transaction runs and shown again once a result has been on screen for a
    /// second.
    /// </summary>
    public GameObject[] mMenuObjects;
    public NoButton mCloseButton;

    public tk2dTextMesh mMessageText;
    public tk2dTextMesh mDotText;

    /// <summary>
    /// Keeps the dot animation looping; each result handler clears it.
    /// </summary>
    private bool mIsProcessing = false;
    private NoScreenSpace mScreenSpace;

    private void Awake()
    {
        mScreenSpace = GetComponent<NoScreenSpace>();

        mCloseButton.HandleButtonTriggered += OnClose;
        mMessageText.renderer.enabled = false;
        mDotText.renderer.enabled = false;

        NoStoreKit.sInstance.HandleTransactionStart += ShowProcessing;
        NoStoreKit.sInstance.HandleTransactionCancel += OnTransCancel;
        NoStoreKit.sInstance.HandleTransactionFail += OnTransFail;
        NoStoreKit.sInstance.HandleTransactionSuccess += OnTransSuccess;
    }

    /// <summary>
    /// The one second wait leaves the result message readable before ShowMenu hides it.
    /// </summary>
    private IEnumerator DelayShowMenu()
    {
        yield return new WaitForSeconds(1f);
        ShowMenu();
    }

    private void OnTransSuccess(ProductInfo inProductInfo)
    {
        mMessageText.text = "Success";
        mMessageText.Commit();

        StartCoroutine(DelayShowMenu());
        mIsProcessing = false;
        mDotText.renderer.enabled = false;

        // The success sound plays only when sound is turned on in Config.
        if (Config.sIsSound)
        {
            NoSoundManager.sInstance.Play("CoinsBanked");
        }
    }

    private void OnTransFail(string inError)
    {
        mMessageText.text = "Fail";
        mMessageText.Commit();

        StartCoroutine(DelayShowMenu());
        mIsProcessing = false;
        mDotText.renderer.enabled = false;
    }

    private void OnTransCancel(string inError)
    {
        mMessageText.text = "Cancel";
        mMessageText.Commit();
        
        StartCoroutine(DelayShowMenu());
        mIsProcessing = false;
        mDotText.renderer.enabled = false;
    }

    private void OnDestroy()
    {
        NoStoreKit.sInstance.HandleTransactionStart -= ShowProcessing;
        NoStoreKit.sInstance.HandleTransactionCancel -= OnTransCancel;
        NoStoreKit.sInstance.HandleTransactionFail -= OnTransFail;
        NoStoreKit.sInstance.HandleTransactionSuccess -= OnTransSuccess;
    }

    private void OnClose()
    {
        Display(false);
    }

    /// <summary>
    /// Only the x coordinate differs between the shown and the hidden position.
    /// </summary>
    public void Display(bool inIsOn)
    {
        if(inIsOn)
        {
            mScreenSpace.SetPos(new Vector3(0.5f, 0.45f, 0));
        }
        else
        {
            mScreenSpace.SetPos(new Vector3(-2f, 0.45f, 0));
        }
    }

    /// <summary>
    /// Cycles the dot text through empty, one, two and three dots, 0.25 seconds apart. The flag is
    /// checked only at the top of a cycle, so after a result the current cycle runs to its end
    /// while the dots are already hidden.
    /// </summary>
    private IEnumerator ProcessingDots()
    {
        mIsProcessing = true;
        float delay = 0.25f;

        while(mIsProcessing)
        {
            yield return new WaitForSeconds(delay);
            mDotText.text = string.Empty;
            mDotText.Commit();

            yield return new WaitForSeconds(delay);
            mDotText.text = ".";
            mDotText.Commit();

            yield return new WaitForSeconds(delay);
            mDotText.text = "..";
            mDotText.Commit();

            yield return new WaitForSeconds(delay);
            mDotText.text = "...";
            mDotText.Commit();
        }
    }

    private void ShowMenu()
    {
        for (int i = 0; i < mMenuObjects.Length; ++i)
        {
            mMenuObjects[i].SetActive(true);
        }
        mMessageText.renderer.enabled = false;
        mDotText.renderer.enabled = false;
    }

    /// <summary>
    /// Called on transaction start; this is the only place that makes the message and dot renderers
    /// visible.
    /// </summary>
    private void ShowProcessing()
    {
        for (int i = 0; i < mMenuObjects.Length; ++i)
        {
            mMenuObjects[i].SetActive(false);
        }
        mMessageText.text = "Processing";
        mMessageText.Commit();
        mMessageText.renderer.enabled = true;
        mDotText.renderer.enabled = true;

        StartCoroutine(ProcessingDots());
    }
}
