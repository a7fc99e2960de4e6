/*
 * Fills a tooltip label with the localized zoom phrase, replacing its <ZoomInput> placeholder with
 * the input name for the current control scheme.
 */
using TMPro;
using UnityEngine;
using NormeRio.Localization;

public class ZoomTooltip : MonoBehaviour
{
    public TextMeshProUGUI tmpText;

    void Start()
    {
        // The scheme is read only once in Start, so switching control schemes later leaves the old
        // text in place.
        if(GlobalReferences.currentControlScheme == ControlScheme.gamepadScheme) {
            tmpText.text = LocalizationService.GetPhraseTranslation("tooltip_zoom").Replace("<ZoomInput>", "RT");
        } else {
            tmpText.text = LocalizationService.GetPhraseTranslation("tooltip_zoom").Replace("<ZoomInput>", LocalizationService.GetPhraseTranslation("key_shift"));
        }
    }
}
