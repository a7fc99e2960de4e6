/*
 * Shows the prologue text for a one-based day number. For example, day 1 reads index 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class MyEditor_Prologue : MonoBehaviour
{
    public AllCharacterVisits allVisits;
    public Text text_Body;

    public void SetDay(int dayNo)
    {
        text_Body.text = allVisits.prologue[dayNo - 1];
    }
}
