using UnityEngine;

/// <summary>
/// On the main camera: follows the hero.
/// </summary>
public class CameraFllow : MonoBehaviour
{
    public static CameraFllow instance;

    /// <summary>
    /// Where the camera is heading.
    /// </summary>
    public Vector3 CurrentTargetPos { get; set; }
}
