/*
 * Names the three gizmo kinds: move, scale and rotate.
 */
using UnityEngine;

public enum GizmoType { move, scale, rotate }
