using UnityEngine;

/// <summary>
/// On each Spine figure of the altar panel.
/// </summary>
public class SpineAltarController : MonoBehaviour
{
}
