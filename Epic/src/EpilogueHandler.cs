/*
 * Plays the epilogue once the final plant is named. Music stops and a stab sound plays. Naming
 * carnivorousTorren plays a chomp after 2 seconds; any other plant plays handcuffs at once, spawns
 * handcuffs on the UI canvas and waits 2 seconds. Both paths fade to black, then End advances the
 * day, saves and loads the main scene.
 */
using UnityEngine;

public class EpilogueHandler : MonoBehaviour
{
    public PlantData carnivorousTorren;
    public SimpleEntryAnimFade fadeToBlack;
    public GameObject handcuffsPrefab;
    public RectTransform UICanvas;

    public void OnFinalPlantIdentified(PlantData plantData)
    {
        SoundManager.Instance.StopAllMusic(0.5f);
        SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.horrorStab, 0.5f);
        // Compared by reference against the assigned plant asset.
        if (plantData == carnivorousTorren)
        {
            LeanTween.delayedCall(2, PlayChomp);
        }
        else
        {
            SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.handcuffs);
            Instantiate(handcuffsPrefab, Vector3.zero, Quaternion.identity, UICanvas);
            LeanTween.delayedCall(2, FadeOut);
        }
    }

    void PlayChomp()
    {
        SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.chomp);
        FadeOut();
    }

    void FadeOut()
    {
        fadeToBlack.gameObject.SetActive(true);
        fadeToBlack.AnimateIn(End);
    }

    void End()
    {
        SoundManager.Instance.StopAllAmbient(2);
        PlayerData.instance.NewDay();
        PlayerData.SaveUserData();
        PlayerData.Autosave();
        LoadingScreen.LoadScene("Main");
    }
}
