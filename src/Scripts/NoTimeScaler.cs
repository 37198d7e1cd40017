/*
 * Drives Time.timeScale linearly from a start value to an end value over a duration counted in
 * real time, stepping once per frame in a coroutine. Create only builds a new object carrying the
 * component and stores the values; nothing moves until StartScaling is called. Stop jumps straight
 * to the end value.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Prisavio/Gameplay/NoTimeScaler")]
public class NoTimeScaler : MonoBehaviour
{
    public bool mIsRunning;
    public float mStart;
    public float mEnd;
    public float mDuration;
    public float mTime;

    static public NoTimeScaler Create( float inStartScale, float inEndScale, float inDuration )
    {
        GameObject go = new GameObject( "TimeScaler" );
        NoTimeScaler ts = go.AddComponent<NoTimeScaler>();

        ts.startScale = inStartScale;
        ts.endScale = inEndScale;
        ts.duration = inDuration;

        return( ts );
    }

    public float startScale
    {
        set
        {
            mStart = value;
        }
    }

    public float endScale
    {
        set
        {
            mEnd = value;
        }
    }

    public float duration
    {
        set
        {
            mDuration = value;
        }
    }

    void Awake()
    {
        mIsRunning = false;
        mTime = 0.0f;
    }

    public void StartScaling( float inStartTimeScale, float inEndTimeScale, float inDuration )
    {
        mStart = inStartTimeScale;
        mEnd = inEndTimeScale;
        mDuration = inDuration;

        StartScaling();
    }

    public void StartScaling()
    {
        mIsRunning = true;
        mTime = 0.0f;
        // Stops any earlier run by name, so a restart never leaves two loops writing the scale.
        StopCoroutine( "UpdateTime" );
        StartCoroutine( "UpdateTime" );
    }

    public void Stop()
    {
        // When nothing is running, Stop leaves timeScale untouched.
        if( mIsRunning )
        {
            StopCoroutine( "UpdateTime" );
            mIsRunning = false;
            mTime = 0.0f;
            Time.timeScale = mEnd;
        }
    }

    private IEnumerator UpdateTime()
    {
        while( mIsRunning )
        {
            // Unscaled time keeps progress independent of the scale being changed; at scale 0,
            // scaled time would never advance.
            mTime += Time.unscaledDeltaTime;

            // A duration of 0 or less ends on the first step, before any division.
            if( mTime >= mDuration )
            {
                mIsRunning = false;
                mTime = 0.0f;
                Time.timeScale = mEnd;
            }
            else
            {
                // Example: start 1, end 0.2, duration 2; after 0.5 s the fraction is 0.25, so the
                // scale is 1 + (0.2 − 1) × 0.25 = 0.8.
                Time.timeScale = Mathf.Lerp( mStart, mEnd, mTime / mDuration );
                yield return null;
            }
        }
    }
}
