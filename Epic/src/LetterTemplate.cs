/*
 * Fills a letter UI with translated text, a paper sprite and an optional sketch.
 */
using UnityEngine;
using NormeRio.Localization;
using UnityEngine.UI;
using TMPro;

public class LetterTemplate : MonoBehaviour
{
    public TextMeshProUGUI letterText;
    public Image paperImage;
    public Image sketchImage;

    /// <summary>
    /// When a sketch is given, the sketch image is shown and resized to the sprite. Otherwise it is
    /// hidden. If no sketch image is assigned, only the text and paper change.
    /// </summary>
    public void UpdateDisplay(string phrase, Sprite paper, Sprite sketch)
    {
        letterText.text = LocalizationService.GetPhraseTranslation(phrase);

        paperImage.sprite = paper;
        if (sketch != null)
        {
            if (sketchImage != null)
            {
                sketchImage.gameObject.SetActive(true);
                sketchImage.sprite = sketch;
                sketchImage.SetNativeSize();
            }
        }
        else
        {
            if (sketchImage != null)
            {
                sketchImage.gameObject.SetActive(false);
            }
        }
    }
}
