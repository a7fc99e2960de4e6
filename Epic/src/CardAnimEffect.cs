/*
 * Post-processes the camera image through a material. The simplified material is used from the
 * first frame under 30 fps and never switched back. With disableIfStruggling set, a frame under 15
 * fps deactivates the listed objects once and stops all blitting from then on.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CardAnimEffect : MonoBehaviour {
    public Material material;
    public Material simplifiedMaterial;
    private bool simplified;
    private Material materialToUse;
    public bool disableIfStruggling;
    private bool disabled;

    public GameObject[] toDisable;

    void OnRenderImage(RenderTexture source, RenderTexture destination) {
        float frameRate = 1.0f / Time.smoothDeltaTime;

        // A smoothed delta of 0.04 s gives 25 fps, enough to switch.
        if(frameRate < 30) {
            simplified = true;
            materialToUse = simplifiedMaterial;
        }
        else if(!simplified) {
            materialToUse = material;
        }

        if(frameRate < 15 && disableIfStruggling) {
            if(!disabled && toDisable != null) {
                for(int i = 0; i < toDisable.Length; i++) {
                    toDisable[i].SetActive(false);
                }
            }


            // Set even when there is nothing to deactivate, so blitting stays off for good.
            disabled = true;
        }

        if(!disabled) {
            Graphics.Blit(source, destination, materialToUse);
        }
    }
}
