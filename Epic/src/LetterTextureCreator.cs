/*
 * Renders a letter to a texture on demand. GetLetterTexture turns on one of two templates, fills
 * it, renders cam once and reads renderTexture back as a Texture2D. GetLetterSprite wraps that
 * texture in a sprite.
 */
using UnityEngine;

public class LetterTextureCreator : MonoBehaviour
{
    public RenderTexture renderTexture;
    public Camera cam;
    public LetterTemplate letterTemplate;
    public LetterTemplate letterTemplate_BryersClue;

    void Awake()
    {
        // The camera stays off between calls, so it draws only through the manual Render below.
        cam.gameObject.SetActive(false);
    }

    public Sprite GetLetterSprite(LetterData letterData)
    {
        Texture2D tempTexture = GetLetterTexture(letterData);

        // The sprite covers the whole texture, with its pivot at the centre and 100 pixels per
        // unit.
        return Sprite.Create(tempTexture, new Rect(0, 0, tempTexture.width, tempTexture.height), new Vector2(0.5f, 0.5f), 100.0f);
    }

    public Texture2D GetLetterTexture(LetterData letterData)
    {
        cam.gameObject.SetActive(true);

        // isBryersClue decides which single template is active at render time.
        if (letterData.isBryersClue)
        {
            letterTemplate.gameObject.SetActive(false);
            letterTemplate_BryersClue.gameObject.SetActive(true);
            letterTemplate_BryersClue.UpdateDisplay(letterData.phrase_letterText, letterData.paper, letterData.sketch);
        }
        else
        {
            letterTemplate.gameObject.SetActive(true);
            letterTemplate_BryersClue.gameObject.SetActive(false);
            letterTemplate.UpdateDisplay(letterData.phrase_letterText, letterData.paper, letterData.sketch);
        }
        

        cam.Render();
        cam.gameObject.SetActive(false);


        return renderTexture.ToTexture2D();
    }
}
