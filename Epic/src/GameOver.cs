/*
 * Runs the game-over screen: Start shows either the key puzzle or one random disc puzzle, then
 * OnCompleted reveals the continue UI and a tip, resets run state in PlayerData and autosaves.
 * Submit input or a click calls OnClickContinue, which is gated by canClick, fades out and loads
 * the Main scene.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using TMPro;

public class GameOver : MonoBehaviour
{
    public DiscPuzzle[] discPuzzles;
    public KeyPuzzle keyPuzzle;
    public EntryAnimBase fadeAnim;
    public GameObject btnContinue;
    public GameObject endText;
    public GameObject tipTextObj;
    public TextMeshProUGUI tipText;

    private bool canClick = false;
    private string[] tipPhrases = new string[] { "tip1", "tip2", "tip3", "tip4", "tip5" };

    public PlayerInput playerInput;

    private InputAction submitAction;
    private void OnEnable()
    {
        // The action is cached once; OnDisable removes the handler so re-enabling never subscribes
        // it twice.
        if (submitAction == null)
        {
            submitAction = playerInput.actions["Submit"];
        }
        submitAction.performed += OnSubmit;
    }

    private void OnDisable()
    {
        submitAction.performed -= OnSubmit;
    }

    private void Start()
    {
        btnContinue.SetActive(false);
        endText.SetActive(false);
        tipTextObj.SetActive(false);
        keyPuzzle.gameObject.SetActive(false);
        for (int i = 0; i < discPuzzles.Length; i++)
        {
            discPuzzles[i].gameObject.SetActive(false);
        }
        // Alternates by failure count: timesFailed 4 gives the key puzzle, 3 gives a disc puzzle.
        if (PlayerData.instance.timesFailed % 2 == 0)
        {
            keyPuzzle.gameObject.SetActive(true);
        }
        else
        {
            discPuzzles[Random.Range(0, discPuzzles.Length)].gameObject.SetActive(true);
        }
    }

    public void OnCompleted()
    {
        canClick = true;
        btnContinue.SetActive(true);
        endText.SetActive(true);             
        // Reads the index before it is advanced below, so currentTipIndex must lie within
        // tipPhrases.
        tipText.text = NormeRio.Localization.LocalizationService.GetPhraseTranslation(tipPhrases[PlayerData.instance.currentTipIndex]);
        tipTextObj.SetActive(true);         
        PlayerData.instance.currentDreadTokens = 0f;
        PlayerData.instance.gameOvered = false;
        PlayerData.instance.currentScene = "Main";
        PlayerData.instance.currentTipIndex++;
        // Cycles the tips: with five phrases, index 4 becomes 5 and wraps to 0.
        if (PlayerData.instance.currentTipIndex >= tipPhrases.Length)
        {
            PlayerData.instance.currentTipIndex = 0;
        }
        PlayerData.Autosave();
        SteamAchievements.AwardAchievement("BackFromTheBrink");     
    }

    private void OnSubmit(InputAction.CallbackContext obj)
    {
        OnClickContinue();      
    }

    public void OnClickContinue()
    {
        if (canClick)
        {
            // Cleared before the fade so a repeated submit or click cannot start a second scene
            // load.
            canClick = false;
            fadeAnim.gameObject.SetActive(true);
            fadeAnim.AnimateOut(Continue);
        }
    }

    private void Continue()
    {
        LoadingScreen.LoadScene("Main");
    }
}
