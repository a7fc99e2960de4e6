/*
 * Tweens one float property on an image's material, starting it at zero, using LeanTween value
 * tweens whose updates write straight into the material.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShaderPropertyAnimator : MonoBehaviour {
    public Image img;
    public string propertyName = "_Progress";
    
    void Awake() {
        // Works on its own copy so other images sharing the material are unaffected.
        img.material = Instantiate(img.material);
        img.material.SetFloat(propertyName, 0);
    }

    public void SetValue(float time, float val, System.Action OnComplete = null) {
        float startVal = img.material.GetFloat(propertyName);
        // Each tween starts from the material's current value, e.g. at 0.4, SetValue(1, 1) runs
        // 0.4 to 1 over 1; OnComplete may be null.
        LeanTween.value(gameObject, startVal, val, time).setOnUpdate(OnUpdateVal).setOnComplete(OnComplete);
    }

    void OnUpdateVal(float val) {
        img.material.SetFloat(propertyName, val);
    }

    void OnDestroy() {
        // The material copy made in Awake belongs to this image alone.
        if (img != null) {
            Destroy(img.material);
        }
    }
}
