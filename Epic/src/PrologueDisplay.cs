/*
 * Shows the prologue text one day at a time, with a row of moon buttons running from day 0 up to
 * the current day. Start hides the buttons beyond the current day and shows the current day at
 * once. Clicks or gamepad shoulder buttons call DisplayDay, which enlarges the chosen moon, moves
 * the vertical line under it and fades the text out and back in with that day's phrase, while
 * currentSelectionIndex keeps track of the enlarged button between calls.
 */
using UnityEngine;
using TMPro;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public class PrologueDisplay : MonoBehaviour
{
    public GameObject moonButtonsContainer;
    public GameObject vertLine;
    public GameObject[] moonButtons;
    public AllCharacterVisits allVisits;
    public TextMeshProUGUI text_Story;

    //Display
    public Sprite[] moons;

    private int currentSelectionIndex;
    private float smallScale = 0.5f;

    private UnityAction[] clickListeners;

    private void OnEnable()
	{
        // Listeners are stored so that OnDisable removes exactly these delegates, and index is
        // copied on each pass so that every closure keeps its own day.
        clickListeners = new UnityAction[moonButtons.Length];
        for (int i = 0; i < moonButtons.Length; i++)
        {
            int index = i;
            clickListeners[i] = () => { OnClicked(index); };
            moonButtons[i].GetComponent<Button>().onClick.AddListener(clickListeners[i]);
        }
    }

	private void OnDisable()
    {
        if (clickListeners == null)
        {
            return;
        }

        for (int i = 0; i < moonButtons.Length && i < clickListeners.Length; i++)
        {
            moonButtons[i].GetComponent<Button>().onClick.RemoveListener(clickListeners[i]);
        }
    }

    private void OnClicked(int i)
    {
        DisplayDay(i);
    }

    private void Start()
    {
        // On the first day there is nothing to choose between, so the whole button row is hidden.
        if (PlayerData.instance.currentDayIndex <= 0)
		{
            moonButtonsContainer.gameObject.SetActive(false);
		}

        for (int i = 0; i < moonButtons.Length; i++)
		{
            if (i > PlayerData.instance.currentDayIndex)
            {
                moonButtons[i].SetActive(false);
            }
            else
			{
                moonButtons[i].GetComponent<Image>().sprite = moons[i];
                moonButtons[i].transform.localScale = new Vector3(smallScale, smallScale, smallScale);
            }
		}
        
        DisplayDay(PlayerData.instance.currentDayIndex, true);
    }

    /// <summary>
    /// Days out of range, such as stepping left from day 0 or right past the current day, are
    /// ignored.
    /// </summary>
    private void DisplayDay(int day, bool immediate = false)
    {
        if (day > PlayerData.instance.currentDayIndex || day < 0)
        {
            //Can't do this
            return;
        }

        // On the first call currentSelectionIndex is still 0, so button 0 is shrunk and, when day
        // is 0, enlarged again.
        float time = 0.4f;

        //Animate old back to normal size
        LeanTween.scale(moonButtons[currentSelectionIndex], new Vector3(smallScale, smallScale, smallScale), time);

        currentSelectionIndex = day;

        //Animate new to larger
        float scale = 1f;
        LeanTween.scale(moonButtons[day], new Vector3(scale, scale, scale), time);

        //Animate vertical line
        if (immediate)
		{
            Vector3 pos = vertLine.transform.position;
            pos.x = moonButtons[day].transform.position.x;
            vertLine.transform.position = pos;

            SetPrologueText(day);
        }
        else
		{
            LeanTween.moveX(vertLine, moonButtons[day].transform.position.x, time);

            //Also animate text
            LeanTween.cancel(this.gameObject);
            // Any fade still running on this object is cancelled and alpha is reset to 1, so each
            // fade starts from fully visible.
            Color fullColor = text_Story.color;
            fullColor.a = 1;
            text_Story.color = fullColor;
            Color fadeColor = fullColor;
            fadeColor.a = 0;
            // One ping-pong loop fades to transparent and back; because onComplete also fires on
            // each repeat, the text is swapped while fully faded and the change is never seen.
            LeanTween.value(this.gameObject, fullColor, fadeColor, time).setLoopPingPong(1).setOnUpdate(UpdateColor).setOnComplete(() => { SetPrologueText(day); }).setOnCompleteOnRepeat(true);
        }
    }

    private void SetPrologueText(int day)
	{
        text_Story.text = NormeRio.Localization.LocalizationService.GetPhraseTranslation(allVisits.phrases_prologue[day]);
    }
    
    private void UpdateColor(Color color)
    {
        text_Story.color = color;
    }

    private void Update()
    {
        // Shoulder buttons step one day right or left, and DisplayDay refuses steps past either
        // end.
        if (Gamepad.current != null)
        {
            if (Gamepad.current.rightShoulder.wasPressedThisFrame)
            {
                MoveRight();
            }
            else if (Gamepad.current.leftShoulder.wasPressedThisFrame)
            {
                MoveLeft();
            }
        }
    }

    private void MoveRight()
    {
        DisplayDay(currentSelectionIndex + 1);
    }

    private void MoveLeft()
    {
        DisplayDay(currentSelectionIndex - 1);
    }
}
