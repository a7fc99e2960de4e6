/*
 * A slot holding at most one plant or elixir. AcceptPlant releases any current occupant, parents
 * the new one at the slot's centre and greys the slot frame. ReleaseCurrentPlant clears it, calls
 * the plant's ReleaseFromSlot and restores the colours, while Empty only forgets the plant.
 * SetSlotType swaps between plant and elixir artwork and, when the slot is empty, replays a pop-in
 * scale. Inspector flags choose what fits, whether the occupant is enlarged, and whether the art
 * hides while occupied or stays invisible.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using NormeRio.Localization;

public class PlantSlot : MonoBehaviour
{
    public Plant currentPlant { get; private set; }

    public bool isOccupied
    {
        get
        {
            return currentPlant != null;
        }
    }

    public bool allowsPlants = true;
    public bool allowsElixirs;
    public bool enlarge;
    public bool hideSlotWhenOccupied;
    public bool invisibleSlot;
    public GameObject visibleElements;
    public GameObject plantImages;
    public GameObject elixirImages;
    public RectTransform[] visibleElementsIndividual;

    [Header("Switch only")]
    public GameObject tooltip;

    private void OnEnable() {
        // On every enable, elixir art is shown only for slots that take no plants.
        if(allowsPlants)    SetSlotType(false);
        else SetSlotType(true);
    }

    private void Start() {
        if(tooltip!=null)tooltip.SetActive(false);

        // An invisible slot has each frame image's alpha zeroed here. ResetVisible, AcceptPlant
        // and ReleaseCurrentPlant skip their colour tweens for such slots, so it stays
        // transparent.
        if(invisibleSlot)
        {
            for(int i=0; i<visibleElementsIndividual.Length; i++)
            {
            Color iniColour = Color.white;
            iniColour.a = 0;
            visibleElementsIndividual[i].GetComponent<Image>().color = iniColour;
            }
        }
    }

    /// <summary>
    /// A slot allowing plants but not elixirs accepts any non-elixir data, including shelf items;
    /// with both flags false it accepts nothing.
    /// </summary>
    public bool CanAccept(PlantData plantData)
    {
        // its currently an elixir and elixrs are allowed
        if(allowsElixirs && plantData is ElixirData) 
        {
            return true;
        }

        // it's currently a plant and plants are allowed
        if(allowsPlants && !(plantData is ElixirData))
        {
            return true;
        }

        return false;
    }

    public void ResetVisible()
    {
        if(invisibleSlot) return;

        // The frame is tinted back only when the slot is empty, so an occupied slot stays grey.
        if(currentPlant == null)
        {
            for(int i=0; i<visibleElementsIndividual.Length; i++)
            {
            LeanTween.cancel(visibleElementsIndividual[i]);
            LeanTween.color(visibleElementsIndividual[i], Color.white, 0.1f);   
            }
        }
    }

    public void SetSlotType(bool isElixirType)
    {
        // deactivate elixirs and plants first (for the switch)
        elixirImages.SetActive(isElixirType);
        plantImages.SetActive(!isElixirType);

        // The elastic pop from 0.8 to full scale plays only when the slot is empty.
        if(currentPlant == null)
        {
            float defaultScale = 0.8f;
            visibleElements.transform.localScale = new Vector3(defaultScale, defaultScale, defaultScale);

            LeanTween.cancel(visibleElements);
            LeanTween.scale(visibleElements, Vector3.one, 0.8f).setEase(LeanTweenType.easeOutElastic);
        }
    }

    public void OnMouseOverPlant()
    {
    }

    public void OnMouseExitPlant()
    {
    }

    public void OnStartDraggingElixir()
    {
        if(allowsElixirs){
        SetSlotType(true);
        }
    }

    public void OnStartDraggingPlant()
    {
        if(allowsPlants){
            SetSlotType(false);
        }
    }

    /// <summary>
    /// Matches the art to the occupant; an empty slot keeps whatever art it has.
    /// </summary>
    public void OnStopDraggingPlant()
    {
        if(currentPlant != null)
        {
            if(allowsElixirs && currentPlant.plantData is ElixirData)
            {
                SetSlotType(true);
            }
            else if(allowsPlants)
            {
                SetSlotType(false);
            }
        }
    }

    /// <summary>
    /// Follows the same sequence as PlantLabels.AddPlant, but always releases the previous slot
    /// directly and activates this slot's object first.
    /// </summary>
    public void AddPlantThatIsntBeingDragged(Plant plant)
    {
        LeanTween.cancel(plant.gameObject);
        gameObject.SetActive(true);
        plant.SetIsDragging(true);

        if(plant.currentSlot != null)
        {
             plant.currentSlot.ReleaseCurrentPlant();
        }

        plant.BeforeMovingSomewhere();
        plant.RemoveFromShelf();
   
        OnStartDraggingPlant();
   
        plant.SetIsDragging(false);

        AcceptPlant(plant);
    }

    public void AcceptPlant(Plant plant)
    {
        SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.addPlantToSlot);

        // The replaced occupant goes through ReleaseCurrentPlant, so it gets ReleaseFromSlot and
        // is shown small again.
        if(currentPlant != null)
        {
            ReleaseCurrentPlant();
        }

        currentPlant = plant;
        plant.currentSlot = this;

        RectTransform plantRT = plant.GetComponent<RectTransform>();

        // Passing false keeps local values, and the position is then reset so the plant sits at
        // the slot's centre.
        plantRT.SetParent(transform, false);
        plantRT.localPosition = Vector3.zero;

        float size = 1.1f;
        // Scales to 1.1 and back once.
        LeanTween.scale(gameObject, new Vector3(size, size, size), 0.1f).setLoopPingPong(1);
        if(!invisibleSlot)
        {
        for(int i=0; i<visibleElementsIndividual.Length; i++)
        {
        LeanTween.cancel(visibleElementsIndividual[i]);
        LeanTween.color(visibleElementsIndividual[i], Color.grey, 0.3f);
        }
        }
        plant.DisableLabel();

        if(enlarge)
        {
            plant.ShowLarge();
        }

        if(hideSlotWhenOccupied)
        {
            visibleElements.SetActive(false);
        }

        if(currentPlant.plantData is ElixirData)
        {
            SetSlotType(true);
        }
        else
        {
            SetSlotType(false);
        }

        if(tooltip != null)
        {
            // Moving the tooltip to last sibling draws it above the plant just parented here.
            tooltip.transform.SetAsLastSibling();
        }
    }

    /// <summary>
    /// Unlike ReleaseCurrentPlant, this calls neither ReleaseFromSlot nor ShowSmall and resets no
    /// colours. PlantSlotMini uses it after handing the plant to another slot.
    /// </summary>
    public void Empty()
    {
        currentPlant = null;
        
        if(hideSlotWhenOccupied)
        {
            visibleElements.SetActive(true);
        }
    }

    public void ReleaseCurrentPlant()
    {
        if(currentPlant != null)
        {
            Debug.Log("ReleaseCurrentPlant: " + currentPlant.plantData.plantName);

            if(enlarge)
            {
                currentPlant.ShowSmall();
            }

            if(hideSlotWhenOccupied)
            {
                visibleElements.SetActive(true);
            }

            currentPlant.ReleaseFromSlot();
            currentPlant = null;

            // The plant is already cleared here, so an invisible slot only skips the colour reset.
            if(invisibleSlot) return; // for the shrine option box

          for(int i=0; i<visibleElementsIndividual.Length; i++)
        {
            LeanTween.cancel(visibleElementsIndividual[i]);
            LeanTween.color(visibleElementsIndividual[i], Color.white, 0.5f);
        }
        }
    }

}
