/*
 * Shows the average frame rate over 0.5 s windows and colours the text by that average. accum adds
 * timeScale/deltaTime each frame. For example, 30 frames at 1/60 s each add 60, so the average is
 * 60.
 */
using UnityEngine;
using UnityEngine.UI;

public class fps_counter : MonoBehaviour
{
    private Text tex;
    private float updateInterval = 0.5f;
    private float accum = 0; 
    private float frames = 0; 
    private float timeleft;

    void Awake()
    {
        tex = GetComponent<Text>();
        timeleft = updateInterval;
    }

    void Update()
    {
        timeleft -= Time.deltaTime;
        accum += Time.timeScale / Time.deltaTime;
        ++frames;

        if (timeleft <= 0.0)
        {
            tex.text = "FPS: " + (accum / frames).ToString("f2");
            timeleft = updateInterval;
            accum = 0;
            frames = 0;
        }

        // Right after a reset, frames is 0, so the average is NaN. Every comparison is then false
        // and the colour stays the same. An average of exactly 30 also leaves the colour
        // unchanged.
        if(accum/frames < 20)
        {
            tex.color = Color.red;
        }

        if(accum / frames >= 20 && accum / frames < 30)
        {
            tex.color = Color.yellow;
        }

        if(accum / frames > 30)
        {
            tex.color = Color.green;
        }
    }
}
