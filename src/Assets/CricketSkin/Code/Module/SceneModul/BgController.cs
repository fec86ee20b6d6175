using UnityEngine;

/// <summary>
/// Moves the background; enabled while the hero runs.
/// </summary>
public class BgController : MonoBehaviour
{
}
