using UnityEngine;

/// <summary>
/// Marks a collider the laser beam reflects on; its forward axis is taken as the surface normal.
/// </summary>
public class mirror : MonoBehaviour
{
}
