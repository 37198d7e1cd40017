/*
 * Hides the sibling DebugHud at start and shows it again when Game raises HandleGameOver.
 */
using UnityEngine;

public class DebugHudController : MonoBehaviour
{
    private void Start()
    {
        GetComponent<DebugHud>().enabled = false;

        // Game.sInstance must already exist here.
        Game.sInstance.HandleGameOver += OnGameOver;
    }

    private void OnGameOver()
    {
        GetComponent<DebugHud>().enabled = true;
    }
}
