/*
 * Controls one Workshop entry in the level list. Init copies the title, folder and info link from
 * a WorkshopItem and starts a coroutine that downloads the preview image. Subscribe, unsubscribe
 * and download clicks go to workshop_manager, which is looked up again on each click. OnSubUnsib
 * swaps the subscribe buttons, and ItemDowloaded unlocks the entry once it has a folder and file
 * name. LoadLevel passes folder and file to main_menu to start the level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class load_from_workshop : MonoBehaviour {
    public string img_URL;
    public string info_url;
    public string file_folder;
    public string file_name;
    private Image ico_image;
    private GameObject wait_ico;
    private GameObject download_button;
    private GameObject subscrible_button;
    private GameObject unsubscrible_button;
    private Image level_ico;
    private Text name_text;
    private main_menu main_menu_script;

    void Awake () {
        name_text = transform.Find("name").GetComponent<Text>();
        subscrible_button = transform.Find("subscrible").gameObject;
        unsubscrible_button = transform.Find("unsubscrible").gameObject;
        download_button = transform.Find("download").gameObject;
        main_menu_script = FindObjectOfType<main_menu>();
        ico_image = transform.Find("ico").GetComponent<Image>();
        wait_ico = transform.Find("wait").gameObject;
    }

    void Update () {
		
	}


    public void Init(WorkshopItem wi)
    {
        img_URL = wi.img_url;
        // When the item already has a folder, the entry is set up as downloaded before the other
        // fields are filled in. file_folder is then set again from the same value.
        if(wi.folder != null)
        {
            ItemDowloaded(wi);
        }
        name_text.text = wi.title;
        file_folder = wi.folder;
        info_url = wi.info_url;
        StartCoroutine(GetImage());
    }
    IEnumerator GetImage()
    {
        // The using block disposes the request once the texture has been read. The sprite covers
        // the whole texture, with its pivot at the bottom-left corner.
        using (WWW www = new WWW(img_URL))
        {
            yield return www;
            Texture2D texture = www.texture;
            Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
            ico_image.sprite = sprite;
            wait_ico.SetActive(false);
        }
    }

    public void LoadLevel()
    {
        main_menu_script.LoadLevelFromWorkshop(file_folder, file_name);
    }

    public void SubUnsub(int s)
    {
        FindObjectOfType<workshop_manager>().SubUnsub(this, s);
    }
    public void Download()
    {
        FindObjectOfType<workshop_manager>().Download(this);
    }
    public void OnSubUnsib(int s)
    {
        // Any positive s shows the unsubscribe button. Zero or a negative value shows the
        // subscribe button.
        if(s > 0)
        {
            subscrible_button.SetActive(false);
            unsubscrible_button.SetActive(true);
        }
        else
        {
            unsubscrible_button.SetActive(false);
            subscrible_button.SetActive(true);
        }
    }

    public void ItemDowloaded(WorkshopItem wi)
    {
        file_folder = wi.folder;
        file_name = wi.file_name;
        download_button.SetActive(false);
        // The icon is reset to white and the entry's Button becomes clickable, so LoadLevel can be
        // reached only after this call.
        ico_image.color = Color.white;
        GetComponent<Button>().interactable = true;
    }

    public void OpenInfoURL()
    {
        Application.OpenURL(info_url);
    }
}
