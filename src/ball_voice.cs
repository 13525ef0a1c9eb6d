using UnityEngine;

/// <summary>
/// The ball's voice: a hard hit (SayHit from phy_obj_hit_effect) plays one of its clips on the
/// ball's AudioSource, the one the voice volume setting scales.
/// </summary>
public class ball_voice : MonoBehaviour
{
    public AudioClip[] voice_clips;
    private AudioSource aud;

    void Awake()
    {
        aud = GetComponent<AudioSource>();
    }

    void SayHit()
    {
        aud.PlayOneShot(voice_clips[Random.Range(0, voice_clips.Length)]);
    }
}
