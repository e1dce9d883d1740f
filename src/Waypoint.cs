using UnityEngine;

/// <summary>
/// A control point of a spawn path; SpawnPoint.calcPath reads its position.
/// </summary>
public class Waypoint : MonoBehaviour
{
    public float positionX;
    public float positionY;
}
