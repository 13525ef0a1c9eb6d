using UnityEngine;

/// <summary>
/// Checkpoint: the first time the ball enters it during play it sends its position to the object
/// tagged GUI, which makes it the ball's return point.
/// </summary>
public class check_point_trigger : MonoBehaviour
{
    private GameObject main_gui;
    private bool used;
    /// <summary>
    /// Paused while the editor builds, so placing it over the ball does not use it up.
    /// </summary>
    private bool pause = true;

    void Awake()
    {
        main_gui = GameObject.FindGameObjectWithTag("GUI");
    }

    void Pause(bool p)
    {
        pause = p;
    }

    public void ResetCheckpoint()
    {
        used = false;
    }

    void OnTriggerEnter(Collider other)
    {
        if (!pause && !used && other.tag == "Player")
        {
            used = true;
            main_gui.SendMessage("SetNewCheckPintPos", transform.position, SendMessageOptions.DontRequireReceiver);
        }
    }
}
