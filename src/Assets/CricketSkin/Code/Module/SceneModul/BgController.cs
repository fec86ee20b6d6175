using UnityEngine;

/// <summary>
/// On the background (the object tagged BackGroundCamera): keeps it with the main camera; enabled while the hero runs.
/// </summary>
public class BgController : MonoBehaviour
{
    void LateUpdate()
    {
        Vector3 pos = transform.position;
        transform.position = new Vector3(Camera.main.transform.position.x, pos.y, pos.z);
    }
}
