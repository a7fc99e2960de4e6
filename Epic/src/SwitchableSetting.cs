/*
 * Cycles an integer setting through a fixed number of choices. Left and right arrow buttons step
 * through the choices and wrap at either end, and per-option buttons jump straight to an index.
 * Every change goes through UpdateValue, which refreshes the localized label and the highlight
 * colors and then raises onValueChanged. Listeners are attached in OnEnable and detached in
 * OnDisable using the same stored delegates.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SwitchableSetting : MonoBehaviour
{
    [SerializeField] int totalPossibleValues;
    public PlatformSpecificPhraseCollection[] phrases;
    public Image[] options;

    public Color colorSelected;
    public Color colorNotSelected;

    public int value { get; private set; }

    public Button button_Left;
    public Button button_Right;
    public Button[] optionButtons;

    public TextMeshProUGUI text_Display;

    public delegate void OnValueChanged(int val);
    public event OnValueChanged onValueChanged;

    /// <summary>
    /// Stored so OnDisable can remove the exact delegate instances it added, since a newly built
    /// lambda would not match and removing it would do nothing.
    /// </summary>
    UnityEngine.Events.UnityAction[] optionActions;

    void OnEnable()
    {
        button_Left.onClick.AddListener(OnClickLeft);
        button_Right.onClick.AddListener(OnClickRight);

        optionActions = new UnityEngine.Events.UnityAction[optionButtons.Length];
        for (int i = 0; i < optionButtons.Length; i++)
        {
            // The copy gives each lambda its own variable, because every closure shares the loop
            // variable i and would otherwise see optionButtons.Length when clicked.
            int index = i;
            optionActions[i] = new UnityEngine.Events.UnityAction(() => { UpdateValue(index); });
            optionButtons[i].onClick.AddListener(optionActions[i]);
        }
    }

    void OnDisable()
    {
        button_Left.onClick.RemoveListener(OnClickLeft);
        button_Right.onClick.RemoveListener(OnClickRight);

        if (optionActions != null)
        {
            // Bounded by both lengths so the loop stays in range if the number of buttons changed
            // after OnEnable built the array.
            for (int i = 0; i < optionButtons.Length && i < optionActions.Length; i++)
            {
                optionButtons[i].onClick.RemoveListener(optionActions[i]);
            }
        }
    }

    void Start()
    {
        UpdateDisplay();
    }

    /// <summary>
    /// The value is not range-checked here, so callers must pass an index valid for both phrases
    /// and options.
    /// </summary>
    public void UpdateValue(int newValue)
    {
        value = newValue;
        UpdateDisplay();
        // Fires even when the new value equals the old one.
        onValueChanged?.Invoke(value);
    }

    void OnClickRight()
    {
        value++;
        // Wraps forward: with totalPossibleValues 3, a value of 2 becomes 3 and then resets to 0.
        if(value >= totalPossibleValues)
        {
            value = 0;
        }
        UpdateValue(value);
    }

    void OnClickLeft()
    {
        // Wraps backward: with totalPossibleValues 3, a value of 0 becomes -1 and then resets to
        // 2.
        value--;
        if(value < 0)
        {
            value = totalPossibleValues - 1;
        }
        UpdateValue(value);
    }

    void UpdateDisplay()
    {
        text_Display.text = phrases[value].GetLocalisedString();
        for (int i = 0; i < options.Length; i++)
        {
            options[i].color = colorNotSelected;
        }
        // All options are first painted unselected so that only the current index ends up
        // highlighted.
        options[value].color = colorSelected;
    }
}
