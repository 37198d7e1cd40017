/*
 * Forwards each trigger of the required NoButton to NoChartboost.sInstance.ShowMore, and does
 * nothing while that instance is null.
 */
using UnityEngine;

[AddComponentMenu("Prisavio/Chartboost/NoChartboostMoreGamesButton")]
[RequireComponent(typeof(NoButton))]
public class NoChartboostMoreGamesButton : MonoBehaviour
{
	void Awake()
	{
		NoButton nb = GetComponent<NoButton>();
		nb.HandleButtonTriggered += OnButtonTriggered;
	}
	
	void OnButtonTriggered()
	{
		if (NoChartboost.sInstance != null)
		{
			NoChartboost.sInstance.ShowMore();
		}
	}
}
