/*
 * Plays the exit of a clue card once the player visits the grid reference it leads to.
 * OnVisitedGridRef checks the card's ClueData; AnimateOut then swaps in a rendered snapshot,
 * removes the item from inventory, tray and storage, and floats the card upward while a shader
 * dissolves it, destroying the object at the end. The per-card material copy and snapshot are
 * freed in OnDestroy.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ClueExpireAnim : MonoBehaviour
{
    CluecardTextureCreator cluecardTextureCreator;
    DeskItem deskItem;
    Transform container;

    Image img;
    Sprite snapshot;

    // Start is called before the first frame update
    void Start()
    {
        UpdateReferences();
    }

    /// <summary>
    /// Looks each reference up only while it is unset, so it can run from both Start and
    /// OnVisitedGridRef, even if the latter is called before Start.
    /// </summary>
    void UpdateReferences()
    {
        if(deskItem == null)
        {
            deskItem = GetComponent<DeskItem>();
        }
        if(container == null)
        {
            container = FindObjectOfType<DragCanvas>().transform;
        }
        if(cluecardTextureCreator == null)
        {
            cluecardTextureCreator = FindObjectOfType<CluecardTextureCreator>();
        }
        if(img == null)
        {
            img = GetComponent<Image>();
            // The copy keeps _Progress changes from reaching other images that share the original
            // material.
            img.material = Instantiate(img.material);
            img.material.SetFloat("_Progress", 0f);
        }
    }

    public void OnVisitedGridRef(string gridRef)
    {
        UpdateReferences();
        if(deskItem != null && deskItem.itemData != null && deskItem.itemData is ClueData)
        {
            var clueData  = (ClueData)deskItem.itemData;
            if(gridRef == clueData.leadsToGridRef)
            {
                AnimateOut();
                SteamAchievements.AwardAchievement("OnTheMap");
            }
        }
    }

    void AnimateOut()
    {
        gameObject.SetActive(true);

        snapshot = cluecardTextureCreator.GetClueSprite(deskItem.itemData as ClueData);

        img.sprite = snapshot;

        // Hide all child texts
        var childrenTMPs = GetComponentsInChildren<TextMeshProUGUI>();
        foreach (var childText in childrenTMPs)
        {
            childText.gameObject.SetActive(false);
        }

        
        // Destroy the DeskItem so its removed from inventory and things
        PlayerData.instance.OnItemUsedUp(deskItem.GetItemID());
        deskItem.RemoveFromTray();
        deskItem.RemoveFromStorage();
        // Only the DeskItem component is destroyed, so the card object lives on for the animation;
        // its item ID was read above, before this point.
        Destroy(deskItem);
        

        transform.SetParent(container);
        transform.position = Vector2.zero;

        // The rise lasts 4 s. The dissolve waits 1 s and then runs for 3 s with easeOutCubic, so
        // both finish at 4 s, when OnComplete removes the card.
        LeanTween.moveY(gameObject, 2f, 4f);
        LeanTween.value(gameObject, 0f, 1f, 3f).setOnUpdate(OnUpdateVal).setEase(LeanTweenType.easeOutCubic).setDelay(1f).setOnComplete(OnComplete);

        SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.clueCardSuccess);
    }

    void OnUpdateVal(float val)
    {
        img.material.SetFloat("_Progress", val);
    }

    void OnComplete()
    {
        Destroy(gameObject);
    }

    void OnDestroy()
    {
        // The material copy and the snapshot with its texture belong to this card alone.
        if (img != null)
        {
            Destroy(img.material);
        }
        if (snapshot != null)
        {
            Destroy(snapshot.texture);
            Destroy(snapshot);
        }
    }
}
