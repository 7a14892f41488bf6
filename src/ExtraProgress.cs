/*
 * Sizes a bar to show current as a fraction of target. Awake records the full width, and each set
 * of current resizes the bar, clamped to 0..1. Nothing is resized while target is 0.
 */
using UnityEngine;

public class ExtraProgress : MonoBehaviour
{

    public float target;

    public float _current;
    public float current { get { return _current; } set { _current = value; UpdateUI(); } }

    RectTransform rt;
    public float maxWidth;


    private void Awake()
    {
        rt = GetComponent<RectTransform>();
        maxWidth = rt.rect.width;
    }

    void UpdateUI()
    {
        if (target == 0)
            return;
        // For example, current 3 and target 4 give 75% of maxWidth, and current 6 gives the full
        // width.
        var p = Mathf.Clamp(current / target, 0, 1);
        rt.sizeDelta = new Vector2(maxWidth * p, rt.rect.height);
    }
}
