/*
 * Returns to the Titles scene on click, stopping music and ambient sound with a fade argument of 2
 * first.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuButton : MonoBehaviour
{
    Button btn_MainMenu;

    private void Awake()
    {
        if (btn_MainMenu == null)
        {
            btn_MainMenu = GetComponent<Button>();
        }
    }

    private void OnEnable()
    {
        if (btn_MainMenu == null)
        {
            btn_MainMenu = GetComponent<Button>();
        }
        // Paired with RemoveListener in OnDisable so re-enabling never stacks duplicate click
        // listeners.
        btn_MainMenu.onClick.AddListener(OnClickMain);
    }
    private void OnDisable()
    {
        btn_MainMenu.onClick.RemoveListener(OnClickMain);
    }

    void OnClickMain()
    {
        SoundManager.Instance.StopAllMusic(2f);
        SoundManager.Instance.StopAllAmbient(2f);
        LoadingScreen.LoadScene("Titles");
    }
}
