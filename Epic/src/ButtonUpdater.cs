/*
 * Adds a MyButton component to each found Button that lacks one. By default FindObjectsOfType
 * skips inactive objects.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonUpdater : MonoBehaviour
{
    void UpdateButtons()
    {
        var allButtons = FindObjectsOfType<Button>();
        for (int i = 0; i < allButtons.Length; i++)
        {
            if (allButtons[i].GetComponent<MyButton>() == null)
            {
                allButtons[i].gameObject.AddComponent<MyButton>();
            }
        }
    }
}
