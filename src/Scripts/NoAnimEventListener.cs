/*
 * Relays animation-event callbacks on this GameObject to C# events, so code elsewhere can
 * subscribe without sitting on the animated object. Unity calls the private OnAnimationEvent*
 * methods by name, and each one raises its matching event only when that event has subscribers.
 * The int callback can also treat its argument as an index into one of the inspector arrays,
 * chosen by mType. This lets a single int parameter deliver an int, float, string or Object.
 */
using UnityEngine;

[AddComponentMenu("Prisavio/Event/NoAnimEventListener")]
public class NoAnimEventListener : MonoBehaviour
{
    public enum OverrideType
    {
        kNone, // just give index to anim event param
        kInt, kFloat, kString, kObject
    }
    
    public delegate void OnAnimEvent();
    public delegate void OnAnimEventInt( int inInt );
    public delegate void OnAnimEventFloat( float inFloat );
    public delegate void OnAnimEventString( string inString );
    public delegate void OnAnimEventObject( Object inObject );

    public event OnAnimEvent HandleAnimEvent;
    public event OnAnimEventInt HandleAnimEventInt;
    public event OnAnimEventFloat HandleAnimEventFloat;
    public event OnAnimEventString HandleAnimEventString;
    public event OnAnimEventObject HandleAnimEventObject;

    /// <summary>
    /// Sets how OnAnimationEventInt reads its argument; no other callback reads it.
    /// </summary>
    public OverrideType mType = OverrideType.kNone;
    
    /// <summary>
    /// Lookup tables for the override modes; only the array that matches mType is read.
    /// </summary>
    public int[] mInt;
    public float[] mFloat;
    public string[] mString;
    public Object[] mObject;
    
    private void OnAnimationEvent()
    {
        // The null check is needed because raising an event with no subscribers throws.
        if( HandleAnimEvent != null )
        {
            HandleAnimEvent();
        }
    }
    
    private void OnAnimationEventInt( int inInt )
    {
        // With kFloat and inInt 2, HandleAnimEventFloat subscribers get mFloat[2]. The index must
        // lie inside the chosen array or an IndexOutOfRangeException is thrown, and an unassigned
        // array throws a NullReferenceException.
        switch( mType )
        {
        // kNone and kInt both raise HandleAnimEventInt: kNone passes the raw value and kInt passes
        // the value looked up in mInt.
        case OverrideType.kNone:
            if( HandleAnimEventInt != null )
                HandleAnimEventInt( inInt );
            break;
        case OverrideType.kInt:
            if( HandleAnimEventInt != null )
                HandleAnimEventInt( mInt[inInt] );
            break;
        case OverrideType.kFloat:
            if( HandleAnimEventFloat != null )
                HandleAnimEventFloat( mFloat[inInt] );
            break;
        case OverrideType.kString:
            if( HandleAnimEventString != null )
                HandleAnimEventString( mString[inInt] );
            break;
        case OverrideType.kObject:
            if( HandleAnimEventObject != null )
                HandleAnimEventObject( mObject[inInt] );
            break;
        }
    }
    
    private void OnAnimationEventFloat( float inFloat )
    {
        if( HandleAnimEventFloat != null )
        {
            HandleAnimEventFloat( inFloat );
        }
    }
    
    private void OnAnimationEventString( string inString )
    {
        if( HandleAnimEventString != null )
        {
            HandleAnimEventString( inString );
        }
    }
    
    private void OnAnimationEventObject( Object inObject )
    {
        if( HandleAnimEventObject != null )
        {
            HandleAnimEventObject( inObject );
        }
    }
}
