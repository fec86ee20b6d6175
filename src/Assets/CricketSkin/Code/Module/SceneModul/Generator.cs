using UnityEngine;

/// <summary>
/// On the hero: lays out the background's rooms as the hero runs.
/// </summary>
public class Generator : MonoBehaviour
{
    /// <summary>
    /// The room prefabs of the current background.
    /// </summary>
    public GameObject[] availableRooms;

    /// <summary>
    /// Whether rooms are laid out as the hero runs.
    /// </summary>
    public bool CanUpdate { get; set; }

    /// <summary>
    /// Starts again with the rooms of availableRooms.
    /// </summary>
    public void Init()
    {
    }
}
