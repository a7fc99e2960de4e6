using UnityEngine;

/// <summary>
/// Makes the pictures of plant-book pages.
/// </summary>
public class PageTextureCreator : MonoBehaviour
{
    public Texture GetSimplePageTextureLeft(string heading, string body)
    {
        return null;
    }

    public Texture GetPageTextureLeft(PlantData plantData)
    {
        return null;
    }

    public Texture GetPageTextureRight(PlantData plantData)
    {
        return null;
    }

    public Sprite GetSimplePageSpriteLeft(string heading, string body)
    {
        return null;
    }

    public Sprite GetPageSpriteLeft(PlantData plantData)
    {
        return null;
    }

    public Sprite GetPageSpriteRight(PlantData plantData)
    {
        return null;
    }
}
