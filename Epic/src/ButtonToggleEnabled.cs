/*
 * Flips toEnable between active and inactive on each click, listening only while this component is
 * enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonToggleEnabled : MonoBehaviour
{
    public Button button;
    public GameObject toEnable;

    private void OnEnable()
    {
        button.onClick.AddListener(OnClick);
    }

    private void OnDisable()
    {
        button.onClick.RemoveListener(OnClick);
    }

    void OnClick()
    {
        toEnable.SetActive(!toEnable.activeSelf);
    }
}
