/*
 * Shows button-prompt tooltips for whatever plant or desk item the pointer is over. OnOverPlant
 * and OnOverItem record the hovered object, and Update re-evaluates every frame which prompts are
 * visible from that object's current state. Tooltip objects are created on first use and cached by
 * their text plus sprite name, then only toggled. OnExit clears both targets and hides every
 * cached tooltip.
 */
using System.Collections.Generic;
using UnityEngine;

public class TooltipsHandler : MonoBehaviour
{
    public GameObject tooltipPrefab;

    /// <summary>
    /// The key is the localized text followed by the sprite name, so the same text with a different
    /// button sprite gets its own tooltip object.
    /// </summary>
    Dictionary<string, GameObject> cachedTooltips = new Dictionary<string, GameObject>();

    public Sprite A; //drag
    public Sprite X; //use/apply
    public Sprite Y; //inspect/return

    public PlantSlot closerInspectionSlot;

    public DeskDrawer mainDrawer;

    DeskItem currentItem;
    Plant currentPlant;

    void HideAll()
    {
        foreach (GameObject gO in cachedTooltips.Values)
        {
            gO.SetActive(false);
        }
    }

    public void OnOverPlant(Plant plant)
    {
        currentPlant = plant;
        UpdatePlantTooltips(currentPlant);
    }

    public void OnOverItem(DeskItem item)
    {
        currentItem = item;
        UpdateItemTooltips(currentItem);
    }

    /// <summary>
    /// Re-checked each frame so prompts follow state changes while the pointer stays put; if both a
    /// plant and an item are set, the plant wins.
    /// </summary>
    void Update()
    {
        if(currentPlant != null)
        {
            UpdatePlantTooltips(currentPlant);
        }
        else if(currentItem != null)
        {
            UpdateItemTooltips(currentItem);
        }
    }

    /// <summary>
    /// Each prompt is shown or hidden by the plant's current state. Hiding them all happens in
    /// OnExit.
    /// </summary>
    void UpdatePlantTooltips(Plant plant)
    {
        GetTooltip(A, NormeRio.Localization.LocalizationService.GetPhraseTranslation("hovertooltip_drag")).SetActive(true);

        // The Y prompt shows "inspect" when the plant is in no slot and "return" when it is in
        // one, so only one of the two is ever active.
        GetTooltip(GetY(), NormeRio.Localization.LocalizationService.GetPhraseTranslation("hovertooltip_inspect")).SetActive(plant.currentSlot == null);
        GetTooltip(GetY(), NormeRio.Localization.LocalizationService.GetPhraseTranslation("hovertooltip_return")).SetActive(plant.currentSlot != null);
        GetTooltip(GetX(), NormeRio.Localization.LocalizationService.GetPhraseTranslation("hovertooltip_use")).SetActive(plant.CanBeUsed());
    }

    Sprite GetX()
    {
        return X;
    }

    Sprite GetY()
    {
        return Y;
    }

    void UpdateItemTooltips(DeskItem item)
    {
        GetTooltip(A, NormeRio.Localization.LocalizationService.GetPhraseTranslation("hovertooltip_drag")).SetActive(true);
        GetTooltip(GetY(), NormeRio.Localization.LocalizationService.GetPhraseTranslation("hovertooltip_inspect")).SetActive(true);
        // Here the return prompt uses the X sprite, so its cache key differs from the plant's
        // Y-sprite return prompt. It shows only for items outside any storage area while the main
        // drawer is open.
        GetTooltip(GetX(), NormeRio.Localization.LocalizationService.GetPhraseTranslation("hovertooltip_return")).SetActive(item.currentStorageArea == null && mainDrawer.isOpen);
    }

    GameObject GetTooltip(Sprite letter, string text)
    {
        string str = text + letter.name;

        if (cachedTooltips.ContainsKey(str))
        {
            return cachedTooltips[str];
        }
        else
        {
            // The new tooltip is parented to this handler and initialized once; after that, only
            // its active state changes.
            GameObject gO = Instantiate(tooltipPrefab, transform);
            gO.GetComponent<HoverTooltip>().Init(letter, text);
            cachedTooltips.Add(str, gO);
            return gO;
        }
    }

    /// <summary>
    /// Clearing both targets stops Update from reactivating prompts on the next frame.
    /// </summary>
    public void OnExit()
    {
        currentPlant = null;
        currentItem = null;
        HideAll();
    }
}
