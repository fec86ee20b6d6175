using UnityEngine;

/// <summary>
/// On the main camera: follows the hero once it is ahead of the camera (HeroController turns it on and off).
/// </summary>
public class CameraFllow : MonoBehaviour
{
    public static CameraFllow instance;

    /// <summary>
    /// Where the camera is heading.
    /// </summary>
    public Vector3 CurrentTargetPos { get; set; }

    void Awake()
    {
        instance = this;
        CurrentTargetPos = transform.position;
    }

    void LateUpdate()
    {
        if (HeroController.Instance != null && HeroController.Instance.transform.position.x > transform.position.x)
        {
            Vector3 pos = transform.position;
            CurrentTargetPos = new Vector3(HeroController.Instance.transform.position.x, pos.y, pos.z);
            transform.position = CurrentTargetPos;
        }
    }
}
