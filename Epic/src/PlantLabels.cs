/*
 * Takes a plant from wherever it sits (the examine popup, another slot or a shelf) and places it
 * in this object's single slot. Update then shows the desk item popup while that slot is occupied
 * and hides it once it empties. popupWasActive carries the previous frame's state, so Init and
 * Hide run once per change rather than every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PlantLabels : MonoBehaviour
{
    public DeskItem deskItem;
    public DeskItemPopup deskItemPopup;
    public PlantSlot plantSlot;
    public ExaminePlantPopup closerInspection;

    bool popupWasActive;

    public void AddPlant(Plant plant)
    {
        LeanTween.cancel(plant.gameObject);

        plant.SetIsDragging(true);

        if(plant.currentSlot != null)
        {
            // A plant held by the examine popup is freed by closing the popup instead of releasing
            // that slot directly.
            if(plant.currentSlot == closerInspection.plantSlot)
            {
                closerInspection.Close();
            }
            else
            {
                plant.currentSlot.ReleaseCurrentPlant();
            }
        }

        plant.BeforeMovingSomewhere();
        plant.RemoveFromShelf();

        plantSlot.gameObject.SetActive(true);

        plantSlot.GetComponent<PlantSlotMini>().OnStartDraggingPlant();
        plantSlot.OnStartDraggingPlant();

        plant.SetIsDragging(false);

        plantSlot.AcceptPlant(plant);
    }

    private void Update() {

        if ( plantSlot.currentPlant != null){
            if(!popupWasActive) deskItemPopup.Init(deskItem);

            popupWasActive = true;
        }
        else {
            if(popupWasActive)deskItemPopup.Hide();
            
            popupWasActive = false;
        }

    }


}
