/*
 * Highlights a gizmo handle. Select(true) sets the select colour at once. While the handle is not
 * selected, each frame blends the colour a fraction of the way back to the colour read at Awake.
 * This gives an easing curve rather than a fixed-length fade.
 */
using UnityEngine;

public class gizmo_trigger : MonoBehaviour
{
    Color normal_color;
    bool selected;
    public Vector3 axis;
    public Color select_color = Color.yellow;
    public float color_anim_speed = 1;
    public GizmoType gt;
    MeshRenderer rend;

    void Awake()
    {
        rend = GetComponent<MeshRenderer>();
        normal_color = rend.material.color;
    }

    public void Select(bool s)
    {
        if (s) {
            rend.material.color = select_color;
        }
        selected = s;
    }

    void Update()
    {
        if (!selected) {
            rend.material.color = Color.Lerp(rend.material.color, normal_color, color_anim_speed*Time.deltaTime);
        }
    }

    /// <summary>
    /// The differences are checked in one direction only. A channel of a fails the test only when
    /// it is more than 0.01 above b, so any lower value passes.
    /// </summary>
    bool CheckColor(Color a, Color b)
    {
        if(a.r - b.r > 0.01f)
        {
            return false;
        }
        

        if(a.g - b.g > 0.01f)
        {
            return false;
        }
        

        if(a.b - b.b > 0.01f)
        {
            return false;
        }       

        return true;
    }
}
