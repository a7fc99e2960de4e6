/*
 * Tints UI images with the current day's colours at Start. On rainy or stormy days it also shows
 * the rain objects and loops rain audio. Stormy days additionally start a self-rescheduling
 * lightning loop, where each strike flashes the images grey, fades them back and is followed
 * shortly by thunder.
 */
using UnityEngine;
using UnityEngine.UI;

public class DayColourHandler : MonoBehaviour
{
    public Image[] plantColourImages;
    public Image[] dayColourImages;
    public GameObject[] rainObjects;

    public AllCharacterVisits allVisits;

    private Day day;

    void Start()
    {
        day = allVisits.GetCurrentDay();

        for (int i = 0; i < plantColourImages.Length; i ++)
        {
            plantColourImages[i].color = day.dayColour.plantColour;
        }

        for(int i = 0; i < dayColourImages.Length; i ++)
        {
            dayColourImages[i].color = day.dayColour.colour;
        }

        if (day.isRaining || day.isStormy)
        {
            for (int i = 0; i < rainObjects.Length; i++)
            {
                rainObjects[i].SetActive(true);
            }

            SoundManager.Instance.PlaySFXLoop(SoundManager.Instance.sfx.rainAmbience, 3f, 0.6f);

            if (day.isStormy)
            {
                LeanTween.delayedCall(Random.Range(10f, 20f), DoLightning);
            }
        }
        else
        {
            for (int i = 0; i < rainObjects.Length; i++)
            {
                rainObjects[i].SetActive(false);
            }
        }
    }

    void DoLightning()
    {
        // Delayed calls are not tied to this object, so Unity's null check on this ends the loop
        // once the component is destroyed.
        if(this == null || gameObject == null)
        {
            return;
        }
            
        flashes = 0;
        Flash();
        LeanTween.delayedCall(Random.Range(0.2f, 2f), DoThunderClap);
        // Rescheduling here brings a new strike every 10 to 100 s for as long as the component
        // exists.
        LeanTween.delayedCall(Random.Range(10f, 100f), DoLightning);
    }

    int flashes;

    void Flash()
    {
        flashes++;

        // A single random grey between 0.6 and 0.85 is used for every image in the flash, and all
        // images fade back over the same 0.8 to 2.5 s.
        float colVal = Random.Range(0.6f, 0.85f);
        Color newCol = new Color(colVal, colVal, colVal);

        float flashTime = Random.Range(0.8f, 2.5f);

        for(int i = 0; i < plantColourImages.Length; i++)
        {
            // Any running colour tween is cancelled first, so each flash restarts from the flash
            // colour. Exceptions are swallowed so that one failing image does not stop the rest.
            try
            {
                LeanTween.cancel(plantColourImages[i].rectTransform);
                plantColourImages[i].color = newCol;
                LeanTween.color(plantColourImages[i].rectTransform, day.dayColour.plantColour, flashTime);
            }
            catch { }
        }

        for(int i = 0; i < dayColourImages.Length; i++)
        {
            try
            {
                LeanTween.cancel(dayColourImages[i].rectTransform);
                dayColourImages[i].color = newCol;
                LeanTween.color(dayColourImages[i].rectTransform, day.dayColour.colour, flashTime);
            }
            catch { }
        }

        // Random.Range(0,2) returns 0 or 1, so each flash has an even chance of another 0.1 to 0.3
        // s later. Because flashes counts up first, a strike has at most 6 flashes.
        if(Random.Range(0,2) == 0 && flashes < 6)
        {
            LeanTween.delayedCall(Random.Range(0.1f, 0.3f), Flash);
        }
    }

    void DoThunderClap()
    {
        SoundManager.Instance.PlayRandom(SoundManager.Instance.sfx.thunder, 0.4f);
    }
}
