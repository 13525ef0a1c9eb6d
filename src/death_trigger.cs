/*
 * A kill zone that is moved below the lowest point of the level when a game starts. While it is
 * initialized, a Player-tagged collider entering it plays a sound and sends GameLose to the
 * GUI-tagged object. InitGame must run before it reacts to anything, and StopGame puts it back at
 * its start position.
 */
using UnityEngine;

public class death_trigger : MonoBehaviour
{
    private GameObject main_gui;
    private AudioSource aud;
    private Vector3 start_pos;
    private Vector3 game_pos;
    private bool init;

    void Start()
    {
        aud = GetComponent<AudioSource>();
        main_gui = GameObject.FindGameObjectWithTag("GUI");
    }

    public void InitGame(Transform root)
    {
        start_pos = transform.position;
        game_pos = start_pos;
        game_pos.y = GetLastYPos(root);
        transform.position = game_pos;
        init = true;
    }

    public void StopGame()
    {
        transform.position = start_pos;
        init = false;
    }

    private float GetLastYPos(Transform root)
    {
        // lowest starts at 0, so the result is never above -10. For example, if the deepest
        // transform is at y -3, the result is -13. The list includes root itself.
        float lowest = 0;
        Transform[] all_trans = root.GetComponentsInChildren<Transform>();
        for(int i = 0; i < all_trans.Length; i++)
        {
            if(all_trans[i].position.y < lowest)
            {
                lowest = all_trans[i].position.y;
            }
        }
        return lowest - 10;
    }

    void OnTriggerEnter(Collider other)
    {
        if (init)
        {
            if (other.tag == "Player")
            {
                aud.Play();
                main_gui.SendMessage("GameLose", SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
