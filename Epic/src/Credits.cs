/*
 * Cycles through credit entries, each shown as its role followed by one name per line, fading in
 * and then out again after 3 s before the next appears. From the second entry on, a continue
 * button is shown. Pressing it stops the cycle and fades the scene out; LoadNext then marks the
 * game finished, advances days and saves before loading Main.
 */
using UnityEngine;
using TMPro;
using UnityEngine.InputSystem;

public class Credits : MonoBehaviour
{
    public CreditsData creditsData;
    public EntryAnimBase textFadeAnim;
    public TextMeshProUGUI text_Credits;

    int currentIndex;

    public EntryAnimBase fadeAnim;

    public GameObject btnContinue;

    // Start is called before the first frame update
    void Start()
    {
        btnContinue.SetActive(false);
        DisplayNext();
    }

    int delayedCallTweenID;
    void DisplayNext()
    {
        string s = creditsData.credits[currentIndex].role;
        for (int i = 0; i < creditsData.credits[currentIndex].names.Length; i++)
        {
            s += "\n" + creditsData.credits[currentIndex].names[i];
        }

        text_Credits.text = s;

        // Wraps back to 0 so the cycle repeats until the player continues.
        currentIndex++;
        if (currentIndex >= creditsData.creditLines.Length)
        {
            currentIndex = 0;
        }

        textFadeAnim.AnimateIn();
        delayedCallTweenID = LeanTween.delayedCall(3f, FadeTextOut).id;

        // Starting from index 0, the first call leaves currentIndex at 1 and the second at 2, so
        // the button appears with the second entry.
        if (currentIndex == 2)
        {
            btnContinue.gameObject.SetActive(true);
            canClickContinue = true;
        }
    }

    void FadeTextOut()
    {
        textFadeAnim.AnimateOut(DisplayNext);
    }

    bool canClickContinue;

    public PlayerInput playerInput;
    private InputAction clickAction;

    public void OnClickContinue()
    {
        if (!canClickContinue) return;

        // Cancelling the pending FadeTextOut stops the text loop from starting another entry
        // during the scene fade.
        LeanTween.cancel(delayedCallTweenID);

        fadeAnim.gameObject.SetActive(true);
        fadeAnim.AnimateOut(LoadNext);
        canClickContinue = false;
    }

    private void LoadNext()
    {
        PlayerData.instance.gameFinished = true;
        PlayerData.instance.currentScene = "Main";

        SoundManager.Instance.StopAllMusic(2);
        SoundManager.Instance.StopAllAmbient(2f);

        PlayerData.instance.currentGridRef = "";

        if (PlayerData.instance.TriggerIsSet(NamedTrigger.BurbidgeKilled))
        {
            PlayerData.instance.NewDay(); // Go to post-game
            PlayerData.SaveUserData();
            PlayerData.Autosave();
            LoadingScreen.LoadScene("Main");
            return;
        }

        PlayerData.instance.NewDay(); // Skip the rest of the day
        PlayerData.instance.NewDay(); // Go to post-game
        PlayerData.SaveUserData();
        PlayerData.Autosave();
        LoadingScreen.LoadScene("Main");
    }
}
