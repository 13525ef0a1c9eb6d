/*
 * Moves a platform's Rigidbody back and forth along a local axis, between offsets min and max from
 * a saved start, and waits stay_time seconds at each end. SaveStartPos records the start and
 * switches the platform on. GoToStartPos resets it there. On, Off and Pause gate Update. Example
 * with the defaults (speed 3, min -8, max 0): it takes 8/3 ≈ 2.67 s to reach -8, waits 2 s, then
 * climbs back to 0.
 */
using UnityEngine;

public class loader : MonoBehaviour {
    private Rigidbody floor;
    private Vector3 start_pos;
    public Vector3 axis;

    public float min = -8f;
    public float max;
    public float speed = 3f;
    public int direction = -1;
    public float stay_time = 2f;

    private Vector3 floor_pos;
    private float pos;
    private int dir;

    private float stay_timer;
    private bool stay;

    bool is_on;
    bool pause;
    private AudioSource aud;

    // Use this for initialization
    void Awake () {
        aud = GetComponentInChildren<AudioSource>();
        floor = GetComponentInChildren<Rigidbody>();
	}

    /// <summary>
    /// pos is measured from this recorded position, and dir restarts from the Inspector's
    /// direction.
    /// </summary>
    void SaveStartPos()
    {
        start_pos = floor.position;
        floor_pos = start_pos;
        is_on = true;
        dir = direction;
    }
    void GoToStartPos()
    {
        aud.Stop();
        is_on = false;
        pos = 0f;
        dir = direction;
        stay = false;
        stay_timer = 0f;
        floor_pos = start_pos;
        floor.position = start_pos;
    }
    void Pause(bool p)
    {
        if (p)
        {
            aud.Pause();
        }
        else
        {
            // Unpausing resumes sound only while the platform is on and moving, not while it waits
            // at an end.
            if (is_on && !stay)
            {
                aud.Play();
            }
        }
        pause = p;
    }
    void On()
    {
        is_on = true;
    }
    void Off()
    {
        is_on = false;
    }
    void Update () {
        if (is_on && !pause)
        {
            if (!stay)
            {
                // A direction other than -1 or 1 leaves the platform still.
                if (dir == -1)
                {
                    // Each frame pos moves by speed per second. On passing min it is clamped, and
                    // the next leg is set to go the other way after a wait.
                    pos += (dir * (speed * Time.deltaTime));
                    if (pos <= min)
                    {
                        pos = min;
                        stay = true;
                        dir = 1;
                    }
                    // The axis is converted to world space every frame, so rotating the loader
                    // changes the path. MovePosition moves the body through the physics engine.
                    floor.MovePosition(floor_pos + transform.TransformDirection(axis) * pos);
                }
                else if (dir == 1)
                {
                    pos += (dir * (speed * Time.deltaTime));
                    if (pos >= max)
                    {
                        pos = max;
                        stay = true;
                        dir = -1;
                    }
                    floor.MovePosition(floor_pos + transform.TransformDirection(axis) * pos);
                }
            }
            else
            {
                // The wait timer restarts from zero each time, and sound is started again when the
                // next leg begins.
                stay_timer += Time.deltaTime;
                if(stay_timer >= stay_time)
                {
                    aud.Play();
                    stay_timer = 0f;
                    stay = false;
                }
            }
        }
    }
}
