/*
 * Waits time seconds after Awake, then loads the named scene, which is main_menu by default. The
 * wait uses scaled time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class init_load : MonoBehaviour
{
    public string scene = "main_menu";
    public float time = 2;

    private void Awake()
    {
        StartCoroutine(Load());
    }

    IEnumerator Load()
    {
        yield return new WaitForSeconds(time);
        SceneManager.LoadScene(scene);
    }
}
