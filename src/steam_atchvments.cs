/*
 * Tracks collectible progress across scenes: distinct object ids for barrels, boxes, spheres and
 * cats, plus a one-time workshop flag. Each list grows to 20 ids; reaching 20 shows that
 * category's icon with a sound and animation. Data is loaded from atch.dat in the persistent data
 * folder on the first scene load and written back only on application quit. In the scene named
 * "story_level", cats already caught are removed two seconds after load.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[Serializable]
public class AtchivmentsData
{
    public List<string> barrels = new List<string>();
    public List<string> boxes = new List<string>();
    public List<string> spheres = new List<string>();
    public List<string> cats = new List<string>();
    public bool workshop = false;
}

public class steam_atchvments : MonoBehaviour {

    AtchivmentsData atch;
    AudioSource aud;
    Animation anim;

    Image ico;

    public Sprite[] icos_images;
    //поймал кошку
    public AudioClip cat_sound;
    
    private void Awake()
    {
        DontDestroyOnLoad(gameObject);

        SceneManager.sceneLoaded += LevelLoaded;

        aud = GetComponent<AudioSource>();

        anim = GetComponentInChildren<Animation>();

        ico = transform.Find("panel/Image/ico").GetComponent<Image>();
        

    }

    /// <summary>
    /// atch stays null until the first scene load, so the Set methods need a scene to have loaded
    /// first. The cat coroutine is only started here and runs later, by which point atch has been
    /// loaded.
    /// </summary>
    private void LevelLoaded(Scene s, LoadSceneMode m)
    {
        if (s.name == "story_level")
        {
            StartCoroutine(LoadCatsData());
        }

        if (atch == null)
        {
            LoadAtchivData();
        }
    }

    IEnumerator LoadCatsData()
    {
        yield return new WaitForSeconds(2);
        LoadCats();
    }

    /// <summary>
    /// i selects the icon: 0 barrels, 1 boxes, 2 spheres, 3 cats, 4 workshop. So icos_images needs
    /// at least five sprites.
    /// </summary>
    void UnlockAtchiment(int i)
    {
        ico.sprite = icos_images[i];
        aud.Play();
        anim.Play();
    }

    //достижения для бочек
    public void SetBarel(obj_id ob)
    {

        if (atch.barrels.Count < 20)
        {
            if (!atch.barrels.Contains(ob.id))
            {
                atch.barrels.Add(ob.id);

                if (atch.barrels.Count == 20)
                {
                    UnlockAtchiment(0);
                }
            }
        }
    }

    //достижения для коробок
    public void SetBox(obj_id ob)
    {
        if (atch.boxes.Count < 20)
        {
            if (!atch.boxes.Contains(ob.id))
            {
                atch.boxes.Add(ob.id);

                if (atch.boxes.Count == 20)
                {
                    UnlockAtchiment(1);
                }
            }
        }
    }
   //достижения для сфер
    public void SetSpheres(obj_id ob)
    {
        if (atch.spheres.Count < 20)
        {
            if (!atch.spheres.Contains(ob.id))
            {
                atch.spheres.Add(ob.id);

                if (atch.spheres.Count == 20)
                {
                    UnlockAtchiment(2);
                }
            }
        }
    }
   //завершить уровень недоделкой
    public void SetLevelToWorkshop()
    {
        if (!atch.workshop)
        {
            atch.workshop = true;
            UnlockAtchiment(4);
        }
    }
   //списко кошкек
    public void SetCat(obj_id ob)
    {
        if (atch.cats.Count < 20)
        {
            if (!atch.cats.Contains(ob.id))
            {
                atch.cats.Add(ob.id);
                aud.PlayOneShot(cat_sound);
                if (atch.cats.Count == 20)
                {
                    UnlockAtchiment(3);
                }
            }
        }
    }

    /// <summary>
    /// A missing file, malformed JSON or a null parse result all start from empty progress.
    /// </summary>
    void LoadAtchivData()
    {
        if (File.Exists(Application.persistentDataPath + "/atch.dat"))
        {
            try
            {
                atch = JsonUtility.FromJson<AtchivmentsData>(File.ReadAllText(Application.persistentDataPath + "/atch.dat")) ?? new AtchivmentsData();

            }
            catch (ArgumentException)
            {
                atch = new AtchivmentsData();
            }
        }
        else
        {
            atch = new AtchivmentsData();
        }
    }

    /// <summary>
    /// Destroys every object whose id is already in the cats list, so cats caught in earlier
    /// sessions do not reappear.
    /// </summary>
    public void LoadCats()
    {
        obj_id[] ids = FindObjectsOfType<obj_id>();

        for (int i = 0; i < ids.Length; i++)
        {
            for (int j = 0; j < atch.cats.Count; j++)
            {
                if (ids[i].id == atch.cats[j])
                {
                    Destroy(ids[i].gameObject);
                }
            }
        }
    }

    private void OnApplicationQuit()
    {
        SaveAtchivData();
    }

    //самое простое сохранение
    void SaveAtchivData()
    {

        File.WriteAllText(Application.persistentDataPath + "/atch.dat", JsonUtility.ToJson(atch));

    }
}
