/*
 * Holds at most one DeskItem and tints the slot's visual elements to show whether it is filled.
 * AcceptPlant reparents the item under the slot, greys the elements and can hide them.
 * ReleaseCurrentPlant and Empty both clear the item and show hidden elements again, but only
 * ReleaseCurrentPlant tweens the tint back to white.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemSlot : MonoBehaviour
{
    public DeskItem currentItem { get; private set; }
    public bool enlarge;
    public bool isOccupied => currentItem != null;
    public bool hideSlotWhenOccupied;
    public GameObject visibleElements;
    public RectTransform[] visibleElementsIndividual;


    public void ResetVisible()
    {
        if (currentItem == null)
        {
            for (int i = 0; i < visibleElementsIndividual.Length; i++)
            {
                LeanTween.cancel(visibleElementsIndividual[i]);
                LeanTween.color(visibleElementsIndividual[i], Color.white, 0.1f);
            }
        }
    }

    public void AcceptPlant(DeskItem item)
    {
        SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.addPlantToSlot);
        // Any item already in the slot is released first, which starts its white tint before the
        // grey tween below replaces it.
        if (currentItem != null)
        {
            ReleaseCurrentPlant();
        }
        currentItem = item;
        
        RectTransform rect = item.GetComponent<RectTransform>();
        // Parenting with worldPositionStays false and then setting a zero local position centres
        // the item on the slot.
        rect.SetParent(transform, false);
        rect.localPosition = Vector3.zero;
        
        float scaleAmount = 1.1f;
        // A ping-pong with one loop scales the slot up to 1.1 over 0.1 seconds and back again.
        LeanTween.scale(gameObject, new Vector3(scaleAmount, scaleAmount, scaleAmount), 0.1f).setLoopPingPong(1);
        for (int i = 0; i < visibleElementsIndividual.Length; i++)
        {
            // Cancelling first stops an earlier colour tween on the same element from running
            // against the new one.
            LeanTween.cancel(visibleElementsIndividual[i]);
            LeanTween.color(visibleElementsIndividual[i], Color.grey, 0.3f);
        }

        if(hideSlotWhenOccupied)
        {
            visibleElements.SetActive(false);
        }
    }

    public void Empty()
    {
        currentItem = null;
        if (hideSlotWhenOccupied)
        {
            visibleElements.SetActive(true);
        }
    }

    public void ReleaseCurrentPlant()
    {
        if (currentItem != null)
        {
            if (hideSlotWhenOccupied)
            {
                visibleElements.SetActive(true);
            }
            currentItem = null;
            for (int i = 0; i < visibleElementsIndividual.Length; i++)
            {
                LeanTween.cancel(visibleElementsIndividual[i]);
                LeanTween.color(visibleElementsIndividual[i], Color.white, 0.5f);
            }
        }
    }
}
