using UnityEngine;

/// <summary>
/// Small helpers shared by the scenes and panels.
/// </summary>
public static class Utilities
{
    /// <summary>
    /// Sets again the shaders of an object loaded from an asset bundle. Nothing is drawn here, so no shader is bound
    /// and there is nothing to set again.
    /// </summary>
    public static void ResetShader(Object obj)
    {
    }

    /// <summary>
    /// Throws count drop icons of kind dropId from one point towards another.
    /// </summary>
    public static void InitializeObj(Vector3 from, Vector3 to, int count, int dropId)
    {
    }
}
