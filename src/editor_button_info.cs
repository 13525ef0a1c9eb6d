/*
 * Shows a hover help window for an editor button. Awake finds the editor panel and the shared help
 * window under the GUI-tagged object, then fetches this button's localized text by name_index
 * after a short delay. ShowHelp fills the window and shows it, and Update then keeps the window
 * beside the mouse. HideHelp or disabling the button hides it again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class editor_button_info : MonoBehaviour
{
    private localizator loc;
    public int name_index;

    private RectTransform parent_rect;
    private RectTransform info_window;
    private string text;
    private Text help_text;
    private bool show;
    private Vector2 help_pos = Vector2.zero;

    void Awake()
    {
        GameObject m_gui = GameObject.FindGameObjectWithTag("GUI");
        parent_rect = m_gui.transform.Find("editor").GetComponent<RectTransform>();
        info_window = m_gui.transform.Find("editor/button_help_window").GetComponent<RectTransform>();
        help_text = info_window.transform.Find("Text").GetComponent<Text>();
        StartCoroutine(GetText());
    }

    IEnumerator GetText()
    {
        // Until this delay ends, text is still unset, so ShowHelp called in the first 0.1 s shows
        // no text.
        yield return new WaitForSeconds(0.1f);
        loc = FindObjectOfType<localizator>();
        text = loc.lang[name_index];
    }

    private void OnDisable()
    {
        show = false;
        // The window is shared by every button, so hiding it here keeps it from staying visible
        // after the button is disabled.
        info_window.gameObject.SetActive(false);
    }

    private void Update()
    {
        if (show)
        {
            RectTransformUtility.ScreenPointToLocalPointInRectangle(parent_rect, Input.mousePosition, null, out help_pos);
            // The offset is half the window size plus 10. For a 200 by 100 window that is (110,
            // -60), so with a centred pivot its top-left corner sits 10 units right of and 10
            // units below the cursor.
            info_window.anchoredPosition = help_pos + new Vector2(info_window.sizeDelta.x/2+10, -(info_window.sizeDelta.y / 2)-10);
        }
    }

    public void ShowHelp()
    {
        help_text.text = text;
        show = true;
        info_window.gameObject.SetActive(true);
    }

    public void HideHelp()
    {
        show = false;
        info_window.gameObject.SetActive(false);   
    }
}
