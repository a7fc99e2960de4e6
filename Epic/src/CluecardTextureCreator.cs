/*
 * Renders a clue card prefab off-screen into a RenderTexture and returns the result as a texture
 * or as a centred sprite at 100 pixels per unit.
 */
using UnityEngine;
using UnityEngine.UI;

public class CluecardTextureCreator : MonoBehaviour
{
    public RenderTexture renderTexture;
    public Camera cam;

    private void Awake()
    {
        cam.gameObject.SetActive(false);
    }

    public Sprite GetClueSprite(ClueData clueData)
    {
        var texture = GetClueTexture(clueData);
        return UnityEngine.Sprite.Create(texture, new Rect(0,0, texture.width , texture.height), new Vector2(0.5f, 0.5f), 100);
    }

    public Texture2D GetClueTexture(ClueData clueData)
    {
        // The camera is active only for this single Render call, made on a temporary copy of the
        // prefab with its DeskItem and ClueExpireAnim removed.
        cam.gameObject.SetActive(true);
        var instance = Instantiate(clueData.itemPrefab, transform);
        Destroy(instance.GetComponent<DeskItem>());
        Destroy(instance.GetComponent<ClueExpireAnim>());
        cam.Render();
        cam.gameObject.SetActive(false);
        Destroy(instance);

        return renderTexture.ToTexture2D();
    }
}
