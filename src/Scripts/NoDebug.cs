/*
 * Debug helpers: a console logger that joins its arguments with pipes, gizmo drawings of a locator
 * mark and of a ballistic path, and thin wrappers over fixed-size GUILayout controls. The locator
 * and trajectory routines use Gizmos, so they draw only when called during a gizmo callback. Each
 * of them sets Gizmos.color back to white before returning. DrawTrajectory draws its time marker
 * by calling DrawLocator.
 */
using UnityEngine;

public class NoDebug
{
    public static float sDebugLineWidths = 1.0f;    

    public static void Log(params object[] inObjects)
    {
        // Joins one to ten arguments with "|" into a single console line; for example, Log("hp",
        // 3) prints "hp|3". Any other count, including zero, prints the fixed text of the default
        // branch instead.
        switch (inObjects.Length)
        {
        case 1:
            Debug.Log(inObjects[0]);
            break;
        case 2:
            Debug.Log(inObjects[0] + "|" + inObjects[1]);
            break;
        case 3:
            Debug.Log(inObjects[0] + "|" + inObjects[1] + "|" + inObjects[2]);
            break;
        case 4:
            Debug.Log(inObjects[0] + "|" + inObjects[1] + "|" + inObjects[2] + "|" + inObjects[3]);
            break;
        case 5:
            Debug.Log(inObjects[0] + "|" + inObjects[1] + "|" + inObjects[2] + "|" + inObjects[3] + "|" + inObjects[4]);
            break;
        case 6:
            Debug.Log(inObjects[0] + "|" + inObjects[1] + "|" + inObjects[2] + "|" + inObjects[3] + "|" + inObjects[4] + "|" + inObjects[5]);
            break;
        case 7:
            Debug.Log(inObjects[0] + "|" + inObjects[1] + "|" + inObjects[2] + "|" + inObjects[3] + "|" + inObjects[4] + "|" + inObjects[5] + "|" + inObjects[6]);
            break;
        case 8:
            Debug.Log(inObjects[0] + "|" + inObjects[1] + "|" + inObjects[2] + "|" + inObjects[3] + "|" + inObjects[4] + "|" + inObjects[5] + "|" + inObjects[6] + "|" + inObjects[7]);
            break;
        case 9:
            Debug.Log(inObjects[0] + "|" + inObjects[1] + "|" + inObjects[2] + "|" + inObjects[3] + "|" + inObjects[4] + "|" + inObjects[5] + "|" + inObjects[6] + "|" + inObjects[7] + "|" + inObjects[8]);
            break;
        case 10:
            Debug.Log(inObjects[0] + "|" + inObjects[1] + "|" + inObjects[2] + "|" + inObjects[3] + "|" + inObjects[4] + "|" + inObjects[5] + "|" + inObjects[6] + "|" + inObjects[7] + "|" + inObjects[8] + "|" + inObjects[9]);
            break;
        default:
            Debug.Log("Too Many Parameters");
            break;
        }
    }
    
    public static void DrawLocator(Vector3 inPos, float inSize)
    {
        DrawLocator(inPos, inSize, Color.grey);
    }

    /// <summary>
    /// Draws a green line up and a red line right, each inSize long, in the XY plane around inPos.
    /// It then draws a diamond in inColor through the four points that lie inSize away along the x
    /// and y axes.
    /// </summary>
    public static void DrawLocator(Vector3 inPos, float inSize, Color inColor)
    {
        Vector3 p0;
        Vector3 p1;

        p0 = inPos;
        p1 = inPos;

        Gizmos.color = Color.green;
        p1.y += inSize;
        Gizmos.DrawLine(p0, p1);

        // Moves p1 back to inPos before stepping right; with inPos at (0,0,0) and size 1, the red
        // line runs to (1,0,0).
        p1.y -= inSize;
        Gizmos.color = Color.red;
        p1.x += inSize;
        Gizmos.DrawLine(p0, p1);
        
        Gizmos.color = inColor;
        // From here p0 and p1 leapfrog around the diamond. In the size 1 example the lines run
        // (1,0,0) to (0,-1,0), then (-1,0,0) to (0,-1,0), then (-1,0,0) to (0,1,0), then (1,0,0)
        // to (0,1,0).
        p0.y -= inSize;
        Gizmos.DrawLine(p1, p0);
        
        p1.x -= (2 * inSize);
        Gizmos.DrawLine(p1, p0);
        
        p0.y += 2 * inSize;
        Gizmos.DrawLine(p1, p0);

        p1.x += 2 * inSize;
        Gizmos.DrawLine(p1, p0);

        Gizmos.color = Color.white;
    }

    /// <summary>
    /// Draws the same mark as the Vector3 overload, but the axes and the diamond follow the
    /// transform's up and right directions, so the mark turns with the object.
    /// </summary>
    public static void DrawLocator(Transform inTransform, float inSize, Color inColor)
    {
        Vector3 p0;
        Vector3 p1;

        p0 = inTransform.position;
        p1 = inTransform.position;

        Gizmos.color = Color.green;
        p1 = p0 + ( inSize * inTransform.up );
        Gizmos.DrawLine(p0, p1);

        Gizmos.color = Color.red;
        p1 = p0 + ( inSize * inTransform.right );
        Gizmos.DrawLine(p0, p1);

        Gizmos.color = inColor;
        p0 = inTransform.position + ( inSize * -inTransform.right );
        p1 = inTransform.position + ( inSize * inTransform.up );
        Gizmos.DrawLine(p0, p1);
        
        p0 = inTransform.position + ( inSize * inTransform.right );
        Gizmos.DrawLine(p1, p0);

        p1 = inTransform.position + ( inSize * -inTransform.up );
        Gizmos.DrawLine(p0, p1);

        p0 = inTransform.position + ( inSize * -inTransform.right );
        Gizmos.DrawLine(p1, p0);

        Gizmos.color = Color.white;

    }

    /// <summary>
    /// Steps a projectile forward in fixed time steps and draws each step as a line segment.
    /// Velocity is updated from gravity before position in each step. inVel is a Vector3 struct
    /// copy, so the caller's value does not change.
    /// </summary>
    public static void DrawTrajectory( Vector3 inPos, Vector3 inVel, float inTime, Vector3 inGravity, Color inColor, bool inIsDrawPoint, float inPointTime, Color inPointColor, float inPointSize )
    {
        bool isDraw = false;
        float timeStep = 0.01666f;
        float timeDelta = 0.0f;

        // Truncates to whole steps: inTime 1 gives 1 / 0.01666 ≈ 60.02, so 60 segments are drawn.
        int stepCount = ( int )( inTime / timeStep );

        Gizmos.color = inColor;

        Vector3 start = inPos;
        Vector3 end = inPos;

        for( int i = 0 ; i < stepCount ; i++ )
        {
            inVel += inGravity * timeStep;
            end = start + ( inVel * timeStep );
            Gizmos.DrawLine( start, end );
            start = end;

            // The marker is drawn once, at the end of the first step whose running time passes
            // inPointTime. If inPointTime is not below the total simulated time, the marker never
            // appears.
            if( inIsDrawPoint && ( !isDraw ) )
            {
                timeDelta = timeDelta + timeStep;
                if( timeDelta > inPointTime )
                {
                    DrawLocator( start, inPointSize, inPointColor );
                    isDraw = true;
                }                
            }
        }

        Gizmos.color = Color.white;
    }

    /// <summary>
    /// GUILayout calls must come from OnGUI; the box gets a fixed width and height in pixels.
    /// </summary>
    public static void GuiBox(int inWidth, int inHeight, string inContent)
    {
        GUILayout.Box( inContent, GUILayout.Width( inWidth ), GUILayout.Height( inHeight ) );
    }

    /// <summary>
    /// Returns true only for the GUI event in which the button is clicked.
    /// </summary>
    public static bool GuiButton(int inWidth, int inHeight, string inContent)
    {
        if( GUILayout.Button( inContent, GUILayout.Width( inWidth ), GUILayout.Height( inHeight ) ) )
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns a new array holding the same options, so the caller gets its own copy of the params
    /// array.
    /// </summary>
    public static GUILayoutOption[] GuiOptionsArray( params GUILayoutOption[] inOptions )
    {
        GUILayoutOption[] opts = new GUILayoutOption[inOptions.Length];
        for( int i = 0 ; i < inOptions.Length ; i++ )
        {
            opts[i] = inOptions[i];
        }
        return opts;
    }
}
