/*
 * Sets its Text to the localizator entry at my_id. On first activation both Awake and OnEnable
 * run, so the lookup happens twice.
 */
using UnityEngine;
using UnityEngine.UI;

public class get_my_text : MonoBehaviour
{
    public int my_id;
    localizator loc;
    Text txt;

    void Awake()
    {
        GetMyText();
    }

    void GetMyText()
    {
        loc = FindObjectOfType<localizator>();
        txt = GetComponent<Text>();
        txt.text = loc.lang[my_id];
    }

    void OnEnable()
    {
        GetMyText();
    }
}
