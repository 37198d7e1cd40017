/*
 * Holds a pickup's colour and trigger radius, both fixed at construction and exposed as read-only
 * properties.
 */
using UnityEngine;

public class NoPickupInfo
{
    private Color mColor;
    private float mRadius;

    public NoPickupInfo( Color inColor, float inRadius )
    {
        mColor = inColor;
        mRadius = inRadius;
    }

    public Color color
    {
        get
        {
            return ( mColor );
        }
    }

    public float radius
    {
        get
        {
            return ( mRadius );
        }
    }
}
