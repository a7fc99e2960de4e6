/*
 * Places a draggable UI key on a circle around a lock at the parent's local origin and runs its
 * drag-and-try interaction. Init flings the key far out along its own direction, and after a
 * random delay ReturnHome tweens it back to its resting radius and bounces it. A left press starts
 * a drag that Update follows each frame while the "Click" action stays held; the key snaps into
 * the lock near the centre, and on release KeyPuzzle.TryKey decides whether it was right,
 * otherwise the key goes home. OnCompleted ends all interaction: the winning key settles into
 * place and the others drift away and are destroyed. Init must run before any drag, because the
 * drag code reads keyPuzzle.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
public class PuzzleKey : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler
{
    public Image image_KeyMain;
    public Image image_KeyEnd;
    /// <summary>
    /// Stays -1 until SetPositionIndex runs, which Init does.
    /// </summary>
    public int positionIndex { get; private set; } = -1;
    /// <summary>
    /// Set only by SetKey and stays -1 until then.
    /// </summary>
    public int keyEndIndex { get; private set; } = -1;
    /// <summary>
    /// True while the dragged key is snapped to the lock; StopDragging reads it to choose between
    /// trying the key and sending it home.
    /// </summary>
    bool isAtLock = false;
    float anglePerKey;
    bool isDragging = false;
    bool completed = false;
    float initialAngleInRadians;
    /// <summary>
    /// Unit vector along the key's angle; every home, bounce and fly-off position is a multiple of
    /// it.
    /// </summary>
    Vector2 initialPos;
    /// <summary>
    /// Only its length is used: the distance between the key's pivot and the grab point when the
    /// drag began.
    /// </summary>
    Vector2 offset;
    RectTransform parentRT;
    KeyPuzzle keyPuzzle;
    /// <summary>
    /// Resting radius from the lock centre in the parent's local units.
    /// </summary>
    float restingDist = 270;
    /// <summary>
    /// Fetched the first time Update needs it, not at Start.
    /// </summary>
    InputAction clickAction;

    private void Start()
    {
        // InputPos converts screen points into this parent's local space.
        parentRT = transform.parent.GetComponent<RectTransform>();
    }

    public void Init(KeyPuzzle _keyPuzzle, int _positionIndex, float _anglePerKey)
    {
        keyPuzzle = _keyPuzzle;
        anglePerKey = _anglePerKey;
        SetPositionIndex(_positionIndex);

        // Starts well off-screen along its direction; for example angle 0 gives (2000, 0).
        transform.localPosition = initialPos * 2000;

        // A delay of 2.5 to 3.2 s staggers the keys so they do not arrive together.
        LeanTween.delayedCall(2.5f + Random.Range(0f, 0.7f), ReturnHome);
    }

    public void SetPositionIndex(int _positionIndex)
    {
        positionIndex = _positionIndex;
        // For example, index 3 with 45° per key gives 135°, about 2.356 rad.
        float angle = positionIndex * anglePerKey * Mathf.Deg2Rad;
        SetInitialAngle(angle);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (completed)
        {
            return;
        }

        float scale = 1.1f;
        LeanTween.scale(gameObject, new Vector3(scale, scale, scale), 0.1f);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (completed)
        {
            return;
        }

        LeanTween.scale(gameObject, Vector3.one, 0.2f);
    }


    public void OnPointerDown(PointerEventData evd)
    {
        if (evd.button == PointerEventData.InputButton.Left)
        {
            StartDragging();
        }
    }

    /// <summary>
    /// Sets completed, which blocks hover scaling and any new drag.
    /// </summary>
    public void OnCompleted(bool isWinningKey)
    {
        completed = true;
        isDragging = false;

        if (!isWinningKey)
        {
            TweenOut();
            return;
        }

        // Stops hover or bounce tweens before the final tweens start.
        LeanTween.cancel(gameObject);
        float scale = 1.1f;
        float time = 3;
        LeanTween.scale(gameObject, new Vector3(scale, scale, scale), time).setEase(LeanTweenType.easeOutCubic);
        LeanTween.moveLocal(gameObject, new Vector2(-80, 250), time).setEase(LeanTweenType.easeOutCubic);
        LeanTween.rotateZ(gameObject, -90, time).setEase(LeanTweenType.easeOutCubic);
    }

    void TweenOut()
    {
        LeanTween.cancel(gameObject);
        // A slow 10 to 14 s drift out to radius 3000, with a random start delay of up to 0.6 s;
        // the key is destroyed when the move ends.
        float time = Random.Range(10f, 14f);
        float delay = Random.Range(0f, 0.6f);
        LeanTween.moveLocal(gameObject, initialPos * 3000, time).setDelay(delay).setOnComplete(() =>
        {
            Destroy(gameObject);
        });
        // Tweens the Z rotation to the negative of its current value.
        LeanTween.rotateZ(gameObject, -transform.eulerAngles.z, time).setDelay(delay);
        LeanTween.delayedCall(delay, PlayWhooshSFX);
    }

    private void PlayWhooshSFX()
    {
        SoundManager.Instance.PlayRandom(SoundManager.Instance.sfx.keyWhooshes);

    }

    void SetInitialAngle(float _initialAngle)
    {
        initialAngleInRadians = _initialAngle;

        initialPos = new Vector2(Mathf.Cos(initialAngleInRadians), Mathf.Sin(initialAngleInRadians));
    }

    public void SetKey(int _keyEndIndex, Sprite keyMain, Sprite keyEnd)
    {
        keyEndIndex = _keyEndIndex;
        image_KeyMain.sprite = keyMain;
        image_KeyEnd.sprite = keyEnd;
    }

    public void BounceKey(float delay)
    {
        LeanTween.cancel(gameObject);
        // Steps 20 units outward in 0.05 s, then springs back to restingDist with an elastic ease.
        LeanTween.moveLocal(gameObject, initialPos * (restingDist + 20), 0.05f).setDelay(delay).setOnComplete(()=>
        {
            LeanTween.moveLocal(gameObject, initialPos * restingDist, 1f).setEase(LeanTweenType.easeOutElastic);
        });
    }

    public void ReturnHome()
    {
        PlayWhooshSFX();

        LeanTween.cancel(gameObject);

        LeanTween.moveLocal(gameObject, initialPos * restingDist, 0.3f).setOnComplete(()=>
        {
            BounceKey(0f);
        });

        // The rotation is the direction's angle minus 90°, so a key at the top (90°) gets 0;
        // Update uses the same formula while dragging.
        LeanTween.rotateZ(gameObject, -90 + Mathf.Atan2(initialPos.y, initialPos.x) * Mathf.Rad2Deg, 0.3f).setEase(LeanTweenType.easeOutCubic);
    }

    void StartDragging()
    {
        if (completed)
        {
            return;
        }
        // Cancels the tween so it does not pull the key away from the pointer.
        LeanTween.cancel(gameObject);

        // Calls keyPuzzle.BounceOtherKeys with this key, both here and when the key is dropped
        // away from the lock.
        keyPuzzle.BounceOtherKeys(this);

        isDragging = true;
        // Taken before any move, so it measures how far the grab point sits from the pivot.
        offset = (Vector2)transform.localPosition - InputPos();

        // Makes this key the parent's last sibling, so it is drawn above the others.
        BringToFront();
        SoundManager.Instance.PlaySingleWithPitch(SoundManager.Instance.sfx.scrape, 3f, Random.Range(0.8f, 1.2f));
    }

    void StopDragging()
    {
        // Cleared first so that Update stops driving the key even when the method returns early.
        isDragging = false;

        if (completed)
        {
            return;
        }

        bool successfulLock = false;
        if (isAtLock)
        {
            successfulLock = keyPuzzle.TryKey(this);
        }
        else
        {
            keyPuzzle.BounceOtherKeys(this);
        }

        // A failed try and a drop away from the lock both send the key home with a sound.
        if (!successfulLock)
        {
            ReturnHome();
            SoundManager.Instance.PlaySingleWithPitch(SoundManager.Instance.sfx.putItemAway_Solid, 1f, Random.Range(0.8f, 1.2f));
        }
    }

    public void BringToFront()
    {
        transform.SetAsLastSibling();
    }


    Vector2 InputPos()
    {
        Vector2 localPoint;

        // Camera.main is the camera used to map the screen point into parentRT's local space.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(parentRT, GlobalReferences.GetMousePos(), Camera.main, out localPoint);

        return localPoint;
    }
    void Update()
    {
        if (isDragging)
        {
            if(clickAction == null)
                clickAction = keyPuzzle.playerInput.actions["Click"];

            // A release, or more than one touch at once, ends the drag.
            if (clickAction.IsPressed() && !ControlScheme.MultipleTouchesRegistered())
            {
                Vector2 inputPos = InputPos();

                if (!isAtLock)
                {
                    // Snaps in once the key's pivot comes within 100 units of the centre.
                    if (Vector2.Distance(transform.localPosition, Vector2.zero) < 100)
                    {
                        isAtLock = true;
                        transform.localPosition = Vector2.zero;
                    }
                }

                else if (Mathf.Min(Vector2.Distance(inputPos, Vector2.zero), Vector2.Distance(inputPos - inputPos.normalized * offset.magnitude, Vector2.zero)) > 120)
                {

                    // Unlocks only when both the pointer and the pointer minus the grab distance
                    // are more than 120 from the centre; for example, with grab distance 50 and
                    // the pointer 200 out, min(200, 150) = 150 > 120. The gap between 100 and 120
                    // stops the key flickering in and out of the lock.
                    isAtLock = false;
                }

                if (isAtLock)
                {
                    // While locked, the key sits 30 units opposite the pointer; a pointer at (100,
                    // 0) puts it at (-30, 0).
                    transform.localPosition = inputPos.normalized * -30;
                }

                else
                {
                    // The key trails the pointer along the radial line; a pointer at (300, 0) with
                    // grab distance 50 gives (250, 0).
                    transform.localPosition = inputPos - inputPos.normalized * offset.magnitude;
                }

                transform.eulerAngles = new Vector3(0, 0, -90 + Mathf.Atan2(inputPos.y, inputPos.x) * Mathf.Rad2Deg);
            }
            else
            {
                StopDragging();
            }
        }
    }
}
