/*
 * Marker that follows a target transform every frame and bobs its image with looping ping-pong
 * tweens on local x, local y or both. Start hides the object until something activates it.
 */
using UnityEngine;

public class SelectedArrow : MonoBehaviour {

    public bool bounceHortizontal;
    public bool bounceVertical = true;
    public GameObject image;
    Transform target;

    void Start() {
        gameObject.SetActive(false);
        if (bounceHortizontal) {
            LeanTween.moveLocalX(image, -10, 1).setEase(LeanTweenType.easeInOutCubic).setLoopPingPong();
        }
        if (bounceVertical) {
            LeanTween.moveLocalY(image, 10, 1).setEase(LeanTweenType.easeInOutCubic).setLoopPingPong();
        }
    }

    public void SetTarget(Transform _target) {
        target = _target;
        // Snaps at once so the arrow is not drawn at its old spot until the next Update.
        transform.position = target.position;
    }

    void Update() {
        if (target != null) {
            transform.position = target.position;
        }
    }
}
