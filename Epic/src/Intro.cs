/*
 * Steps through a list of intro scene objects one at a time, then fades out and loads the scene
 * saved in PlayerData. Awake hides every scene and calls DisplayNext at once, which shows the
 * first scene. The Continue button and the UI Submit action both lead to OnClickContinue, which
 * advances to the next scene. The canClick flag controls this: DisplayNext clears it, and only
 * ShowTooltip sets it again, six seconds after a scene appears.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.InputSystem;

public class Intro : MonoBehaviour
{
    public GameObject[] introScenes;
    public EntryAnimBase fadeAnim;
    public EntryAnimBase continueTooltipAnim; 
    public EntryAnimBase aButtonAnim; 
    public AlphaPulser continueTooltipPulse;
    public Button btn_Continue;

    private bool canClick;
    /// <summary>
    /// Starts at -1 so that the first DisplayNext skips the outgoing-scene animations and lands on
    /// index 0.
    /// </summary>
    private int currentSceneIndex = -1;

    private GamepadMouse controls;
    private void Awake()
    {
        canClick = false;
        continueTooltipAnim.gameObject.SetActive(false);
        for (int i = 0; i < introScenes.Length; i++)
        {
            introScenes[i].SetActive(false);
        }
        DisplayNext();
    }

    private void OnEnable()
    {
        btn_Continue.onClick.AddListener(OnClickContinue);

        if (controls == null)
        {
            controls = new GamepadMouse();
        }
        controls.UI.Submit.performed += OnSubmit;
        controls.UI.Enable();
    }
    
    private void OnDisable()
    {
        controls.UI.Submit.performed -= OnSubmit;
        controls.UI.Disable();
        btn_Continue.onClick.RemoveListener(OnClickContinue);
    }

    /// <summary>
    /// The click sound plays whenever settings are closed, even while canClick is false and nothing
    /// advances.
    /// </summary>
    private void OnSubmit(InputAction.CallbackContext obj)
    {
        if (!GlobalReferences.settingsAreEnabled)
        {
            SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.buttonClick, 0.5f);
            OnClickContinue();
        }
    }

    /// <summary>
    /// Animates out every EntryAnimBase and ShaderProgressAnimatorImg under the current scene, then
    /// either shows the next scene or ends. With three scenes, Awake moves from -1 to 0, and clicks
    /// reach 1 and then 2. The third click finds index 2 equal to Length-1 and calls GoToGame
    /// without incrementing.
    /// </summary>
    private void DisplayNext()
    {
        canClick = false;
        continueTooltipPulse.StopPulse();
        continueTooltipAnim.AnimateOut(OnTooltipOut);
        if (currentSceneIndex >= 0)
        {
            foreach (EntryAnimBase animInfo in introScenes[currentSceneIndex].GetComponentsInChildren<EntryAnimBase>())
            {
                animInfo.AnimateOut(null);
            }
            foreach (ShaderProgressAnimatorImg shaderAnim in introScenes[currentSceneIndex].GetComponentsInChildren<ShaderProgressAnimatorImg>())
            {
                shaderAnim.AnimateOut(null);
            }
            SoundManager.Instance.PlaySingleWithPitch(SoundManager.Instance.sfx.introWhoosh, 0.5f, Random.Range(0.8f, 1.2f));
        }
        if (currentSceneIndex == introScenes.Length-1)
        {
            GoToGame();
            return;
        }

        currentSceneIndex++;
        introScenes[currentSceneIndex].SetActive(true);
        // The appear sound is scheduled 2.4 seconds after the scene is activated, and the tooltip,
        // which re-enables clicking, 6 seconds after.
        LeanTween.delayedCall(2.4f, PlayIntroSFX);
        LeanTween.delayedCall(6f, ShowTooltip);

    }

    private void OnTooltipOut()
    {
        continueTooltipAnim.gameObject.SetActive(false);
    }

    private void PlayIntroSFX()
    {
        SoundManager.Instance.PlaySingleWithPitch(SoundManager.Instance.sfx.introAppear, 0.1f, Random.Range(0.8f, 1.2f));
    }

    private void ShowTooltip()
    {
        continueTooltipAnim.gameObject.SetActive(true);
        continueTooltipAnim.AnimateIn(continueTooltipPulse.StartPulse);
        canClick = true;
    }

    private void OnClickContinue()
    {
        if (canClick)
        {
            DisplayNext();
        }
    }

    private void GoToGame()
    {
        fadeAnim.gameObject.SetActive(true);
        fadeAnim.AnimateOut(LoadMainScene);
        
    }

    private void LoadMainScene()
    {
        LoadingScreen.LoadScene(PlayerData.instance.currentScene);
    }

}
