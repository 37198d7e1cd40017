/*
 * Draws a Reset button that reloads the "Game" scene, and draws nothing while Game.sInstance is
 * null.
 */
using UnityEngine;

public class DebugHud : MonoBehaviour
{
    private int mGas;
    private string mTemp;
    private string mIsOver;

    private void OnGUI()
    {
        if(Game.sInstance == null)
        {
            return;
        }

        // App related
        GUILayout.BeginHorizontal();
            if(NoDebug.GuiButton(100, 40, "Reset"))
			{
				Application.LoadLevel("Game");
			}
        GUILayout.EndHorizontal();
    }
}
