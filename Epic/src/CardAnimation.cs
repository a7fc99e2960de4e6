/*
 * Puts the same faces on a clue card and its reflection, then plays both animators' Deal triggers
 * together. The front texture is built from the clue data and the back comes from the clue's
 * image. Init must run before DoAnim so the dealt card shows the right faces.
 */
using UnityEngine;

public class CardAnimation : MonoBehaviour {
    public CluecardTextureCreator cluecardTextureCreator;

    public SkinnedMeshRenderer image_Front;
    public SkinnedMeshRenderer image_Back;
    public Animator anim;

    public SkinnedMeshRenderer image_Front_Reflection;
    public SkinnedMeshRenderer image_Back_Reflection;
    public Animator anim_Reflection;

    public void Init(ClueData clueData) {
        // Built once and shared by both front materials.
        Texture2D clueTexture = cluecardTextureCreator.GetClueTexture(clueData);
        image_Front.material.SetTexture("_MainTex", clueTexture);
        image_Back.material.SetTexture("_MainTex", clueData.image_Back.texture);

        image_Front_Reflection.material.SetTexture("_MainTex", clueTexture);
        image_Back_Reflection.material.SetTexture("_MainTex", clueData.image_Back.texture);
    }

    public void DoAnim(ClueData clueData) {
        // The item is recorded as collected before the deal animation starts.
        PlayerData.instance.OnItemCollected(clueData.itemID);
        anim.SetTrigger("Deal");
        anim_Reflection.SetTrigger("Deal");
    }
}
