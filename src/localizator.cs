/*
 * Chooses which pair of string arrays, Russian or English, serves as the active text tables, and
 * keeps this object alive across scene loads. With auto set, the system language decides;
 * otherwise lang_tupe decides.
 */
using UnityEngine;

public class localizator : MonoBehaviour {

    public bool auto = true;
    public string lang_tupe = "en";
    public string[] lang;
    public string[] objs_lang;
    public string[] rus;
    public string[] rus_objs;
    public string[] en;
    public string[] en_objs;
    private GameObject all_gui;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        if (auto)
        {
            // English is the default; only a Russian system language switches to the rus arrays.
            lang = en;
            objs_lang = en_objs;
            lang_tupe = "en";

            if (Application.systemLanguage == SystemLanguage.Russian)
            {
                lang = rus;
                objs_lang = rus_objs;
                lang_tupe = "rus";
            }
        }
        else
        {
            // Any lang_tupe other than "rus" or "en" keeps whatever lang and objs_lang hold from
            // the Inspector.
            if (lang_tupe == "rus")
            {
                lang = rus;
                objs_lang = rus_objs;
            }
            if (lang_tupe == "en")
            {
                lang = en;
                objs_lang = en_objs;
            }
        }
    }
}
