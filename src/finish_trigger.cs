/*
 * A finish gate run by the state string. It goes from wait_player to move_player when a Player
 * enters while the gate is on, then to animation once the player is within 0.1 of point. After
 * animation_time it moves to ready, hides the player, plays particles and sends GameWin two
 * seconds later. ResetFinish stops everything and returns to wait_player. The gate starts off, so
 * TurnOn must be called before it reacts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class finish_trigger : MonoBehaviour
{
    public float animation_speed = 1;
    public float move_player_speed = 1;
    public float animation_time = 3;

    public string state = "wait_player";
    private GameObject main_gui;
    private Transform point;
    private ParticleSystem parts;
    private Transform first_bone;
    private Transform two_bone;
    private Transform three_bone;
    private float cur_animation_speed;
    public float animation_timer;
    private GameObject player;
    AudioSource aud;
    bool is_on;
    Vector3 rel_dir;

    void Awake()
    {
        aud = GetComponent<AudioSource>();
        //particles
        point = transform.Find("point");
        parts = point.GetComponent<ParticleSystem>();
        //find bones
        first_bone = transform.Find("Armature/root/1");
        two_bone = transform.Find("Armature/root/2");
        three_bone = transform.Find("Armature/root/3");
        main_gui = GameObject.FindGameObjectWithTag("GUI");
    }

    void TurnOff()
    {
        is_on = false;
    }

    void TurnOn()
    {
        is_on = true;
    }

    void Update()
    {
        if (state == "move_player")
        {
            rel_dir = point.position - player.transform.position;
            player.transform.position += rel_dir.normalized * move_player_speed * Time.deltaTime;
            // Rotation eases toward point at four times the movement rate, while position moves at
            // a constant move_player_speed.
            player.transform.rotation = Quaternion.Lerp(player.transform.rotation, point.rotation, move_player_speed*Time.deltaTime * 4);

            if (Vector3.Distance(point.position, player.transform.position) < 0.1f)
            {
                state = "animation";
                aud.Play();
            }
        }

        // These checks are separate ifs rather than else branches, so the bone animation starts in
        // the same frame the player arrives.
        if (state == "animation")
        {
            // Spin speed grows linearly. With animation_speed 1, after 3 s each bone turns about 3
            // degrees per frame, and the middle bone turns the opposite way.
            cur_animation_speed += animation_speed * Time.deltaTime;
            first_bone.Rotate(Vector3.up, cur_animation_speed);
            two_bone.Rotate(Vector3.up, -cur_animation_speed);
            three_bone.Rotate(Vector3.up, cur_animation_speed);
            animation_timer += Time.deltaTime;
            if(animation_timer > animation_time)
            {
                state = "ready";
                player.GetComponent<MeshRenderer>().enabled = false;
                parts.Play();
                //send event
                StartCoroutine(WinMessage());
            }
        }

        if (state == "ready")
        {
            // In ready, the spin slows at the same rate it sped up and stops once it reaches zero
            // or below.
            if (cur_animation_speed > 0)
            {
                cur_animation_speed -= animation_speed * Time.deltaTime;
                first_bone.Rotate(Vector3.up, cur_animation_speed);
                two_bone.Rotate(Vector3.up, -cur_animation_speed);
                three_bone.Rotate(Vector3.up, cur_animation_speed);
                animation_timer += Time.deltaTime;
            }
        }
    }

    IEnumerator WinMessage()
    {
        yield return new WaitForSeconds(2);
        main_gui.SendMessage("GameWin", SendMessageOptions.DontRequireReceiver);
    }

    public void ResetFinish()
    {
        aud.Stop();
        cur_animation_speed = 0;
        //reset bones
        first_bone.localRotation = Quaternion.identity;
        two_bone.localRotation = Quaternion.identity;
        three_bone.localRotation = Quaternion.identity;
        animation_timer = 0;
        state = "wait_player";
        // This cancels a pending WinMessage, so a reset during the two-second wait sends no
        // GameWin.
        StopAllCoroutines();
        // The player is looked up by tag rather than through the player field, which is only set
        // after a finish entry.
        GameObject.FindGameObjectWithTag("Player").GetComponent<MeshRenderer>().enabled = true;
    }

    void OnTriggerEnter(Collider other)
    {
        if (is_on)
        {
            if (other.tag == "Player")
            {
                player = other.gameObject;
                // Making the player kinematic stops physics from fighting the scripted move.
                // Pausing is also disabled for the rest of the finish.
                player.GetComponent<Rigidbody>().isKinematic = true;
                state = "move_player";
                main_gui.SendMessage("SetCanPause", false, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
