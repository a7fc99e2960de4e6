using System;
using UnityEngine;

/// <summary>
/// Makes the pictures of plant-book pages: the page templates are filled in and rendered once
/// through an off-screen camera. A missing plant (null) gives a blank page. Each texture is named
/// after what it shows.
/// </summary>
public class PageTextureCreator : MonoBehaviour
{
    public Camera cam;
    public RenderTexture renderTexture;
    public PlantBookPage pageLeft;
    public PlantBookPage pageRight;
    public SimpleBookPage simplePageLeft;

    void Awake()
    {
        // The camera stays off and renders only on demand.
        cam.gameObject.SetActive(false);
    }

    public Texture GetSimplePageTextureLeft(string heading, string body)
    {
        return Render(simplePageLeft.gameObject, () => simplePageLeft.UpdateDisplay(heading, body), heading);
    }

    public Texture GetPageTextureLeft(PlantData plantData)
    {
        return Render(pageLeft.gameObject, () => pageLeft.UpdateDisplay(plantData), plantData == null ? "" : plantData.plantName);
    }

    public Texture GetPageTextureRight(PlantData plantData)
    {
        return Render(pageRight.gameObject, () => pageRight.UpdateDisplay(plantData), plantData == null ? "" : plantData.plantName);
    }

    public Sprite GetSimplePageSpriteLeft(string heading, string body)
    {
        return ToSprite(GetSimplePageTextureLeft(heading, body));
    }

    public Sprite GetPageSpriteLeft(PlantData plantData)
    {
        return ToSprite(GetPageTextureLeft(plantData));
    }

    public Sprite GetPageSpriteRight(PlantData plantData)
    {
        return ToSprite(GetPageTextureRight(plantData));
    }

    /// <summary>
    /// Only the template being drawn is active during the render.
    /// </summary>
    Texture2D Render(GameObject template, Action fill, string shows)
    {
        pageLeft.gameObject.SetActive(false);
        pageRight.gameObject.SetActive(false);
        simplePageLeft.gameObject.SetActive(false);
        template.SetActive(true);
        fill();
        cam.gameObject.SetActive(true);
        cam.Render();
        cam.gameObject.SetActive(false);
        template.SetActive(false);
        Texture2D texture = renderTexture.ToTexture2D();
        texture.name = shows;
        return texture;
    }

    Sprite ToSprite(Texture texture)
    {
        return Sprite.Create((Texture2D)texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100.0f);
    }
}
