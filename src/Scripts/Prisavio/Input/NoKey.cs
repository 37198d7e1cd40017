/*
 * Runs as a lazily created singleton that polls Unity's Input each frame and invokes the callbacks
 * registered for a key going down, being held or going up. The static AddEvent creates the host
 * GameObject on first use. RemoveEvent only marks matching entries dead and raises a flag, and the
 * next Update deletes them before it dispatches. Duplicate registrations are kept, and each one
 * fires.
 */
using UnityEngine;
using System.Collections.Generic;

public class NoKey : MonoBehaviour
{
    public delegate void OnKey();
    public enum Type
    {
        kDown,
        kHold,
        kUp,
    }

    /// <summary>
    /// The single live instance, which all static methods reach through this field.
    /// </summary>
    static NoKey sInstance = null;
    bool mIsEventMarkedDead;
    List<NoKeyEvent> mEvents;

    void Awake()
    {
        if (sInstance == null)
        {
            mEvents = new List<NoKeyEvent>();
            sInstance = this;
        }
        else
        {
            // A second instance destroys its whole GameObject, not just this component.
            Destroy(gameObject);
        }
    }

    public static void AddEvent(KeyCode inKeyCode, Type inType, OnKey inDelegate)
    {
        if (sInstance == null)
        {
            // AddComponent runs Awake at once, so sInstance and its list exist before the next
            // line uses them.
            GameObject go = new GameObject("NoKey");
            go.AddComponent<NoKey>();
        }
        sInstance.mEvents.Add(new NoKeyEvent(inKeyCode, inType, inDelegate));
    }

    void OnDestroy()
    {
        if (sInstance == this)
        {
            // Clears the registrations so that none outlive the singleton that dispatched them.
            NoKey.RemoveAllEvents();
            sInstance = null;
        }
    }

    public static void RemoveAllEvents()
    {
        if (sInstance == null)
        {
            return;
        }

        sInstance.mEvents.Clear();
    }

    public static void RemoveEvent(KeyCode inKeyCode, Type inType, OnKey inDelegate)
    {
        if (sInstance == null)
        {
            return;
        }

        // Every matching entry is marked, so duplicates registered with the same key, type and
        // delegate are all removed together.
        for (int i = sInstance.mEvents.Count - 1; i >= 0; i--)
        {
            if (sInstance.mEvents[i].mKeyCode == inKeyCode &&
                sInstance.mEvents[i].mType == inType &&
                sInstance.mEvents[i].mDelegate == inDelegate)
            {
                // Removal is deferred so the list is not changed while Update iterates it, for
                // example when a callback removes itself.
                sInstance.mIsEventMarkedDead = true;
                sInstance.mEvents[i].mIsDead = true;
            }
        }
    }

    void Update()
    {
        if (mIsEventMarkedDead)
        {
            for (int i = mEvents.Count - 1; i >= 0; i--)
            {
                if (mEvents[i].mIsDead)
                {
                    mEvents.RemoveAt(i);
                }
            }
            mIsEventMarkedDead = false;
        }

        for (int i = 0; i < mEvents.Count; i++)
        {
            // This skips entries marked dead by a callback earlier in the same loop.
            if (!mEvents[i].mIsDead)
            {
                switch (mEvents[i].mType)
                {
                    case Type.kDown:
                        if (Input.GetKeyDown(mEvents[i].mKeyCode))
                        {
                            mEvents[i].mDelegate.Invoke();
                        }
                        break;
                    case Type.kHold:
                        if (Input.GetKey(mEvents[i].mKeyCode))
                        {
                            mEvents[i].mDelegate.Invoke();
                        }
                        break;
                    case Type.kUp:
                        if (Input.GetKeyUp(mEvents[i].mKeyCode))
                        {
                            mEvents[i].mDelegate.Invoke();
                        }
                        break;
                    default:
                        break;
                }
            }
        }
    }
}

/// <summary>
/// One registration: a key, a trigger type and a callback, plus a dead flag used for deferred
/// removal.
/// </summary>
[System.Serializable]
class NoKeyEvent
{
    public bool mIsDead;
    public KeyCode mKeyCode;
    public NoKey.Type mType;
    public NoKey.OnKey mDelegate;

    public NoKeyEvent(KeyCode inKeyCode, NoKey.Type inType, NoKey.OnKey inDelegate)
    {
        mKeyCode = inKeyCode;
        mType = inType;
        mDelegate = inDelegate;
    }
}
