/*
 * Animates a watering can in a UI and drives its effects. StartWatering starts a looping sound and
 * particles, tilts and moves the can, and then hands off to an endless ping-pong wobble.
 * StopWatering stops the sound and particles, cancels all tweens and returns the can to a given
 * resting pose. OnWatered spawns a burst effect on a watered plant.
 */
using UnityEngine;

public class WateringCan : MonoBehaviour
{
    public GameObject burstPrefab;

    public ParticleSystem ps;

    bool watering;

    AmbientLoopSource loop;

    public void StartWatering()
    {
        // Repeated calls while already watering do not restart the sound or the tweens, which
        // would stack sound loops.
        if(!watering)
        {
            loop = SoundManager.Instance.PlaySFXLoop(SoundManager.Instance.sfx.wateringCanLoop, 0.8f, 0.2f, 0f);

            ps.Play();
            // Cancels any tweens still running, such as a return from StopWatering, so they cannot
            // fight the new motion.
            LeanTween.cancel(gameObject);
            // The wobble begins only after this 0.5 s tilt completes.
            LeanTween.rotateZ(gameObject, 25f, 0.5f).setEase(LeanTweenType.easeOutCubic).setOnComplete(DoWateringMotion);
            LeanTween.moveLocal(gameObject, new Vector2(120f, 45f), 0.5f).setEase(LeanTweenType.easeOutCubic);
        }
        watering = true;
    }

    public void StopWatering(Vector3 restingPos)
    {
        // The loop handle from StartWatering is used here; the flag is cleared so the next
        // StartWatering starts a new loop.
        SoundManager.Instance.StopSFXLoop(loop, 0.3f);
        ps.Stop();
        watering = false;
        LeanTween.cancel(gameObject);
        LeanTween.rotateZ(gameObject, 0f, 0.5f);
        LeanTween.moveLocal(gameObject, restingPos, 0.5f);
    }

    void DoWateringMotion()
    {
        // The X sweep takes 4 s against 2 s for the tilt and the Y sweep, so the can moves in a
        // loop rather than back and forth along a line.
        LeanTween.rotateZ(gameObject, 35f, 2f).setEase(LeanTweenType.easeInOutCubic).setLoopPingPong();
        
        LeanTween.moveLocalX(gameObject, 130f, 4f).setEase(LeanTweenType.easeInOutCubic).setLoopPingPong();
        LeanTween.moveLocalY(gameObject, 55f, 2f).setEase(LeanTweenType.easeInOutCubic).setLoopPingPong();
    }


    public void OnWatered(Plant plant)
    {
        Instantiate(burstPrefab, plant.transform);
    }
}
