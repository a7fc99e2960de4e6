/*
 * Drives one save-file row on the intro screen. UpdateDisplay binds the row to an IntroScreen and
 * a PlayerData and fills its day and date labels, or destroys the row if the saved day is past the
 * visit list. Clicking the row loads that data and starts the game; the delete button opens a
 * confirmation whose callback deletes the file, moves selection to a neighbouring delete button
 * and removes the row or its whole group. Button listeners are added in OnEnable and removed in
 * OnDisable.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System.IO;
using UnityEngine.EventSystems;
using NormeRio.Localization;

public class SaveGameSelect : MonoBehaviour
{
    public AllCharacterVisits allVisits;
    public TextMeshProUGUI text_Day;
    public TextMeshProUGUI text_Date;
    public Button btn;

    public Button btn_DeleteSave;

    public GameObject areYouSurePopupPrefab;

    PlayerData data;
    IntroScreen introScreen;

    private void OnEnable()
    {
        btn.onClick.AddListener(OnClick);
        btn_DeleteSave.onClick.AddListener(OnClickDelete);
    }

    private void OnDisable()
    {
        DisableButtons();
    }
    public void DisableButtons()
    {
        btn.onClick.RemoveListener(OnClick);
        btn_DeleteSave.onClick.RemoveListener(OnClickDelete);
    }


    public void UpdateDisplay(IntroScreen introScreen, PlayerData playerData)
    {
        this.introScreen = introScreen;
        data = playerData;

        // A save whose day index is beyond the last day gets no row.
        if (data.currentDayIndex >= allVisits.days.Length)
        {
            Destroy(gameObject);
            return;
        }

        string endOfDayString = "";

        // Saves made at the "EndOfDay" scene get the translated "end" tag in brackets.
        if(playerData.currentScene == "EndOfDay")
        {
            endOfDayString = " (" + LocalizationService.GetPhraseTranslation("end") + ")";
        }

        // Puts the day number in place of "<DayNumber>" and looks up the day's date in lower case
        // as a phrase key.
        text_Day.text = LocalizationService.GetPhraseTranslation("day").Replace("<DayNumber>", allVisits.days[data.currentDayIndex].dayNo.ToString()) + endOfDayString + " - "+ LocalizationService.GetPhraseTranslation(allVisits.days[data.currentDayIndex].date.ToLower());
        // Uses a 24-hour clock with no leading zero on the hour, followed by the full month name,
        // day and year.
        text_Date.text = data.timeStamp.ToString("H:mm:ss - MMMM dd, yyyy");
    }

    void OnClick()
    {
        // Loads the data before the game starts so the game runs from this save.
        PlayerData.Load(data);
        introScreen.StartGame();
    }

    void OnClickDelete()
    {
        AreYouSurePopup popup = Instantiate(areYouSurePopupPrefab, introScreen.transform).GetComponent<AreYouSurePopup>();
        popup.Init(LocalizationService.GetPhraseTranslation("day").Replace("<DayNumber>", allVisits.days[data.currentDayIndex].dayNo.ToString()), LocalizationService.GetPhraseTranslation("areyousure_deletesave"), () => { DeleteFile(); });
    }

    void DeleteFile()
    {
        // Deletes the file only if it exists at the stored path.
        if (File.Exists(data.filePath))
            File.Delete(data.filePath);

        // Tries the button above through navigation first, then the one below.
        Selectable newSelected = btn_DeleteSave.FindSelectableOnUp();
        if (newSelected == null)
        {
            newSelected = btn_DeleteSave.FindSelectableOnDown();
        }

        EventSystem.current.SetSelectedGameObject(null);
        if (newSelected != null) { 
            EventSystem.current.SetSelectedGameObject(newSelected.gameObject);
        }
        else
        {
            // With no navigation neighbour, falls back to the previous sibling, then the next.
            int currentSibIndex = transform.GetSiblingIndex();
            if(!TryGetSelectable(currentSibIndex - 1))
            {
                TryGetSelectable(currentSibIndex + 1);
            }
        }

        // The code treats the group's child at index 0 as something other than a row
        // (TryGetSelectable takes index 1 as the first row), so a count of 2 means this is the
        // last row and the whole group is removed.
        if(transform.parent.childCount == 2)
        {
            Destroy(transform.parent.gameObject);
            return;
        }
        else
        {
            Destroy(gameObject);
        }
    }
    
    /// <summary>
    /// Selects the delete button at index within this group, or at the edge of the previous or next
    /// group when index falls outside. With no such group nothing is selected.
    /// </summary>
    bool TryGetSelectable(int index)
    {
        Transform t = null;
        if(index < 0)
        {
            int currentParentSibIndex = transform.parent.GetSiblingIndex();

            Transform prevParent = currentParentSibIndex > 0 ? transform.parent.parent.GetChild(currentParentSibIndex - 1) : null;
            if (prevParent != null)
            {
                // Uses the last row of the previous group.
                t = prevParent.GetChild(prevParent.childCount - 1);
            }
        }
        else if(index >= transform.parent.childCount)
        {
            int currentParentSibIndex = transform.parent.GetSiblingIndex();

            Transform nextParent = currentParentSibIndex + 1 < transform.parent.parent.childCount ? transform.parent.parent.GetChild(currentParentSibIndex + 1) : null;
            if (nextParent != null)
            {
                // Uses the first row of the next group, skipping child 0.
                t = nextParent.GetChild(1);
            }
        }
        else
        {
            t = transform.parent.GetChild(index);
        }

        if(t != null)
        {
            // Returns false for a child with no SaveGameSelect, such as child 0, so the caller
            // then tries the other side.
            SaveGameSelect sel = t.GetComponent<SaveGameSelect>();
            if(sel != null)
            {
                EventSystem.current.SetSelectedGameObject(sel.btn_DeleteSave.gameObject);
                return true;
            }
        }

        return false;
    }




}
