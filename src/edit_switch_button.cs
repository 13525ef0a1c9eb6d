/*
 * A screen-space button that follows a world-space switch button. Each frame it projects the
 * target's position through the main camera into the canvas rectangle. Init must be called before
 * it follows anything, and Init also passes this object to the target through GetMyButton.
 * Clicking sends EditSwitch with the target to the GUI-tagged object. The button destroys itself
 * once the target is gone.
 */
using UnityEngine;

public class edit_switch_button : MonoBehaviour
{
    public button target;
    public GameObject main_gui;
    private bool init;
    private RectTransform screen_rect;
    private RectTransform self_rect;
    private Vector2 screen_point;
    private Vector2 point_in_rect;

    void Awake()
    {
        main_gui = GameObject.FindGameObjectWithTag("GUI");
    }

    public void Init(RectTransform sr)
    {
        screen_rect = sr;
        self_rect = GetComponent<RectTransform>();
        init = true;
        target.GetMyButton(gameObject);
    }

    void Update()
    {
        if (init)
        {
            if (target == null)
            {
                Destroy(this.gameObject);
                // Returning here stops the rest of Update from reading the destroyed target.
                return;
            }
           screen_point = Camera.main.WorldToScreenPoint(target.transform.position);
           // A null camera is what RectTransformUtility expects for a screen-space overlay canvas.
           RectTransformUtility.ScreenPointToLocalPointInRectangle(screen_rect, screen_point, null, out point_in_rect);
           self_rect.anchoredPosition = point_in_rect;
        }
    }

    private void OnDestroy()
    {
        Destroy(self_rect.gameObject);
    }

    public void EditThisButton()
    {
        main_gui.SendMessage("EditSwitch", target, SendMessageOptions.DontRequireReceiver);
    }
}
