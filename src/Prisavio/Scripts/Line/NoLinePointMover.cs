using UnityEngine;

[AddComponentMenu("Prisavio/Line/NoLinePointMover")]
public class NoLinePointMover : MonoBehaviour
{
	public enum Repeat
	{
		kStop,
		kHold
	}

	public delegate void OnFloat(float inFloat);

	// Raised when a step passes the end of the line, with the distance left over
	public event OnFloat HandleEndOfLineWithOverage;

	public NoLinePoint mLinePoint;
	public Repeat mRepeat = Repeat.kStop;
	public float mVel;

	void Update()
	{
		if (mLinePoint == null || mLinePoint.mLine == null)
		{
			return;
		}

		float step = mVel * Time.deltaTime;
		float left = mLinePoint.mLine.distance - mLinePoint.distance;

		if (step <= left)
		{
			mLinePoint.TranslateAlongLine(step);
			return;
		}

		mLinePoint.TranslateAlongLine(left);

		if (HandleEndOfLineWithOverage != null)
		{
			HandleEndOfLineWithOverage(step - left);
		}

		// kHold stays at the end unless the handler gave the point a new line
		if (mRepeat == Repeat.kStop)
		{
			mVel = 0;
		}
	}
}
