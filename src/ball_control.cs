using UnityEngine;

/// <summary>
/// The player's ball: rolls by force with the bound keys, relative to the way the camera faces,
/// returns to its start or last checkpoint, and is frozen while paused.
/// </summary>
public class ball_control : MonoBehaviour
{
    public KeyCode move_fwd = KeyCode.W;
    public KeyCode alt_move_fwd = KeyCode.UpArrow;

    public KeyCode move_back = KeyCode.S;
    public KeyCode alt_move_back = KeyCode.DownArrow;

    public KeyCode move_left = KeyCode.A;
    public KeyCode alt_move_left = KeyCode.LeftArrow;

    public KeyCode move_right = KeyCode.D;
    public KeyCode alt_move_right = KeyCode.RightArrow;

    public float move_force = 10;

    private Rigidbody body;
    /// <summary>
    /// Starts paused. constructor.SaveObjectsStartPositions and SetPause may reach this ball before
    /// its Awake, so the methods they call fetch the body through GetBody.
    /// </summary>
    private bool pause = true;
    private Vector3 start_pos;
    private Quaternion start_rot;
    private Vector3 check_point_pos;
    private Vector3 pause_speed;
    private Vector3 pause_angular_speed;

    void Awake()
    {
        // Frozen until the first Pause(false), unless that has already arrived.
        if (pause)
        {
            GetBody().isKinematic = true;
        }
    }

    Rigidbody GetBody()
    {
        if (body == null)
        {
            body = GetComponent<Rigidbody>();
        }
        return body;
    }

    void FixedUpdate()
    {
        if (!pause)
        {
            float v = 0;
            float h = 0;

            if (Input.GetKey(move_fwd) || Input.GetKey(alt_move_fwd))
            {
                v += 1;
            }
            if (Input.GetKey(move_back) || Input.GetKey(alt_move_back))
            {
                v -= 1;
            }
            if (Input.GetKey(move_right) || Input.GetKey(alt_move_right))
            {
                h += 1;
            }
            if (Input.GetKey(move_left) || Input.GetKey(alt_move_left))
            {
                h -= 1;
            }

            if (v != 0 || h != 0)
            {
                // The camera's forward and right laid flat on the ground.
                Transform cam = Camera.main.transform;
                Vector3 fwd = new Vector3(cam.forward.x, 0, cam.forward.z).normalized;
                Vector3 right = new Vector3(cam.right.x, 0, cam.right.z).normalized;

                GetBody().AddForce((fwd * v + right * h).normalized * move_force, ForceMode.Force);
            }
        }
    }

    /// <summary>
    /// Pausing freezes the ball as kinematic and keeps its velocities, so unpausing resumes the same
    /// motion.
    /// </summary>
    void Pause(bool p)
    {
        pause = p;
        if (p)
        {
            pause_speed = GetBody().velocity;
            pause_angular_speed = GetBody().angularVelocity;
            GetBody().isKinematic = true;
        }
        else
        {
            GetBody().isKinematic = false;
            GetBody().velocity = pause_speed;
            GetBody().angularVelocity = pause_angular_speed;
        }
    }

    /// <summary>
    /// The start is also the checkpoint until a checkpoint is touched.
    /// </summary>
    public void SaveStartPos()
    {
        start_pos = transform.position;
        start_rot = transform.rotation;
        check_point_pos = start_pos;
    }

    public void GoToStartPos()
    {
        check_point_pos = start_pos;
        transform.rotation = start_rot;
        MoveTo(start_pos);
    }

    public void SetNewCheckPointPos(Vector3 pos)
    {
        check_point_pos = pos;
    }

    public void GoToChecPoint()
    {
        MoveTo(check_point_pos);
    }

    /// <summary>
    /// Places the ball and stops it, the motion kept for the end of a pause included.
    /// </summary>
    void MoveTo(Vector3 pos)
    {
        transform.position = pos;
        pause_speed = Vector3.zero;
        pause_angular_speed = Vector3.zero;
        GetBody().velocity = Vector3.zero;
        GetBody().angularVelocity = Vector3.zero;
    }
}
