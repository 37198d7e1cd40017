using UnityEngine;

[AddComponentMenu("Prisavio/Line/NoLinePoint")]
public class NoLinePoint : MonoBehaviour
{
	const float kSmoothDistance = 1.0f;
	const float kDirDistance = 0.01f;

	public NoLine mLine;
	public bool mIsOrientToLine;
	public bool mIsOrientSmoothed;

	float mDistance;

	// Setting the line puts the point back at its start
	public NoLine line
	{
		get
		{
			return mLine;
		}
		set
		{
			mLine = value;
			Reset();
		}
	}

	// Distance along the line
	public float distance
	{
		get
		{
			return mDistance;
		}
	}

	public void Reset()
	{
		mDistance = 0;
		UpdateTransform();
	}

	public void TranslateAlongLine(float inDistance)
	{
		mDistance += inDistance;
		UpdateTransform();
	}

	public void TranslatePercentOfLine(float inPercent)
	{
		TranslateAlongLine(mLine.distance * inPercent);
	}

	void UpdateTransform()
	{
		if (mLine == null)
		{
			return;
		}

		transform.position = mLine.GetPointAlongLine(mDistance);

		if (mIsOrientToLine)
		{
			// Facing along the chord around the point, a wider one rounds the corners
			float range = mIsOrientSmoothed ? kSmoothDistance : kDirDistance;
			Vector3 dir = mLine.GetPointAlongLine(mDistance + range) - mLine.GetPointAlongLine(mDistance - range);
			if (dir.sqrMagnitude > 0)
			{
				transform.rotation = Quaternion.LookRotation(dir);
			}
		}
	}
}
