/*
 * A small indicator paired with a PlantSlot. When a drag begins of a kind the slot allows, it pops
 * its art in and shows the matching plant or elixir images. When the drag stops with something in
 * the slot and mainSlotContainer is set, it activates that container, hands the occupant to
 * mainPlantSlot, empties its own slot and shrinks its art.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class PlantSlotMini : MonoBehaviour
{
    public GameObject visible;
    public GameObject plantImages;
    public GameObject elixirImages;
    public PlantSlot plantSlot;

    public PlantSlot mainPlantSlot;

    public GameObject mainSlotContainer;

    private void Awake() 
    {
        visible.SetActive(false);
        SetSlotType(false);
    }

    public void OnStartDraggingElixir()
    {
        if(plantSlot.allowsElixirs)
        {
            OnStartDragging();
            SetSlotType(true);
        }
    }

    public void OnStartDraggingPlant()
    {
        if(plantSlot.allowsPlants)
        {
            OnStartDragging();
            SetSlotType(false);
        }
    }

    private void OnStartDragging()
    {

        // The pop-in happens only when the main container is absent or inactive and the slot is
        // empty; ResetVisible runs either way.
        if(mainSlotContainer == null || !mainSlotContainer.activeInHierarchy)
        {
        // not grabbing a plant inside this slot
        if(plantSlot.currentPlant == null)
        {
            visible.SetActive(true);
            visible.transform.localScale = Vector3.zero;

            LeanTween.cancel(visible);
            LeanTween.scale(visible, Vector3.one, 0.4f).setEase(LeanTweenType.easeOutElastic);
        }
        }

        plantSlot.ResetVisible();
    }
    
    public void OnStopDraggingPlant()
    {
        if(plantSlot.currentPlant != null)
        {
            if(plantSlot.currentPlant.plantData is ElixirData)
            {
                SetSlotType(true);
            }
            else
            {
                SetSlotType(false);
            }

            if(mainSlotContainer != null)
            {
                mainSlotContainer.SetActive(true);   
                // AcceptPlant reparents the plant before Empty clears the reference. Empty does
                // not call ReleaseFromSlot, so the handover does not release the plant.
                mainPlantSlot.AcceptPlant(plantSlot.currentPlant); 
                plantSlot.Empty();
            }
        }

        // shrink the image away when we release the plant so it doesn't show through the hole in the slot
        if(plantSlot.currentPlant == null || mainSlotContainer != null) 
        {
            LeanTween.cancel(visible);
            LeanTween.scale(visible, Vector3.zero, 0.1f);
        }
    }

    private void SetSlotType(bool isElixirType)
    {
        // deactivate elixirs and plants first (for the switch)
        elixirImages.SetActive(isElixirType);
        plantImages.SetActive(!isElixirType);
    }
}
