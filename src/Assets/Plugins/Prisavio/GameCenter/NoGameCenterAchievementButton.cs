/*
 * Opens the achievements board through NoGameCenter.sInstance when the attached NoButton triggers,
 * and skips the call while that instance is null.
 */
using UnityEngine;

[AddComponentMenu("Prisavio/GameCenter/NoGameCenterAchievementButton")]
[RequireComponent(typeof(NoButton))]
public class NoGameCenterAchievementButton : MonoBehaviour 
{
	void Start()
	{
		NoButton nb = GetComponent<NoButton>();
		if (nb != null)
		{
			nb.HandleButtonTriggered += OnButton;
		}
	}
	
	void OnButton()
	{
		if (NoGameCenter.sInstance != null) 
		{
			NoGameCenter.sInstance.ShowAchievementsBoard();
		}
	}
}
