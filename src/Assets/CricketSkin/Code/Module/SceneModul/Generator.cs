using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// On the hero: lays out the background's rooms one after another ahead of the hero as it runs, and removes those
/// left behind.
/// </summary>
public class Generator : MonoBehaviour
{
    /// <summary>
    /// Length of a room along x.
    /// </summary>
    private const float roomWidth = 20f;

    /// <summary>
    /// The room prefabs of the current background.
    /// </summary>
    public GameObject[] availableRooms = new GameObject[3];

    private List<GameObject> rooms = new List<GameObject>();
    private int nextRoom;
    private float nextRoomX;

    /// <summary>
    /// Whether rooms are laid out as the hero runs.
    /// </summary>
    public bool CanUpdate { get; set; }

    /// <summary>
    /// Starts again with the rooms of availableRooms: removes the rooms laid out, lays out the first from where the
    /// hero is.
    /// </summary>
    public void Init()
    {
        foreach (GameObject room in rooms)
        {
            Destroy(room);
        }
        rooms.Clear();
        nextRoom = 0;
        nextRoomX = transform.position.x - roomWidth / 2;
        CanUpdate = true;
        addRooms();
    }

    void Update()
    {
        if (CanUpdate)
        {
            addRooms();
        }
    }

    /// <summary>
    /// Keeps a room ahead of the hero and one behind.
    /// </summary>
    private void addRooms()
    {
        while (nextRoomX < transform.position.x + roomWidth && availableRooms[nextRoom] != null)
        {
            GameObject room = (GameObject)Instantiate(availableRooms[nextRoom]);
            room.transform.position = new Vector3(nextRoomX, 0, 0);
            rooms.Add(room);
            nextRoom = (nextRoom + 1) % availableRooms.Length;
            nextRoomX += roomWidth;
        }
        while (rooms.Count > 0 && rooms[0].transform.position.x < transform.position.x - 2 * roomWidth)
        {
            Destroy(rooms[0]);
            rooms.RemoveAt(0);
        }
    }
}
