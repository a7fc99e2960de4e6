/*
 * Toggles the examine popup: a click opens it when inactive and otherwise asks it to close, which
 * the popup may refuse.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExaminePlantButton : MonoBehaviour
{
    public Button button;
    public ExaminePlantPopup plantPopup;

    void OnEnable()
    {
        button.onClick.AddListener(OnClick);
    }

    void OnDisable()
    {
        button.onClick.RemoveListener(OnClick);
    }

    void OnClick()
    {
        if (!plantPopup.gameObject.activeSelf)
        {
            plantPopup.gameObject.SetActive(true);
        }
        else
        {
            plantPopup.Close();
        }
    }
}
