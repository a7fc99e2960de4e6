/*
 * Shows load progress as the fill of an image, starting empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingBar : MonoBehaviour
{
    public Image img_Bar;

    void Awake()
    {
        OnUpdate(0);
    }

    public void OnUpdate(float progress)
    {
        // Expects progress from 0 (empty) to 1 (full).
        img_Bar.fillAmount = progress;
    }
}
