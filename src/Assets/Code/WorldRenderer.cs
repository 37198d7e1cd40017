using UnityEngine;

public partial class WorldRenderer : MonoBehaviour
{   
    /// <summary>
    /// The first WorldRenderer to run Awake sets this.
    /// </summary>
    public static WorldRenderer sInstance;
}
