/*
 * Animates one token with LeanTween. It first eases outward along its initial velocity, then
 * pauses briefly, then flies to the target while shrinking to half size. On arrival it raises a
 * game event and destroys itself.
 */
using UnityEngine;

public class TokenMover : MonoBehaviour
{
    public GameEvent onTokenAppliedEvent;

    public void SetTarget(Vector3 initialVelocity, Transform target)
    {
        float waitTime, time;

        waitTime = Random.Range(0.4f, 0.6f);
        time = 0.5f;

        // The flight starts 0.3–0.4 s after the outward burst ends, so the token rests briefly in
        // between.
        float totalDelay = waitTime + Random.Range(0.3f,0.4f);
        
        // The burst distance is velocity × waitTime; for example, (3,0,0) over 0.5 s moves the
        // token 1.5 units.
        LeanTween.move(gameObject, transform.position + initialVelocity * waitTime, waitTime).setEase(LeanTweenType.easeOutCubic);
        LeanTween.move(gameObject, target, time).setDelay(totalDelay).setEase(LeanTweenType.easeInCubic).setOnComplete(OnReachedDestination);
        // Shrinking runs on the same delay and duration as the flight, so it finishes on arrival.
        LeanTween.scale(gameObject, Vector3.one * 0.5f, time).setDelay(totalDelay);
    }

    void OnReachedDestination()
    {
        onTokenAppliedEvent.Raise();
        Destroy(gameObject);
    }
}
