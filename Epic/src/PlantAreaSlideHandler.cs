/*
 * Scrolls a horizontal shelf area sideways while the pointer hovers near either side of a marker
 * rectangle over a plant or desk item, or while a gamepad shoulder button is held. Update reads
 * the pointer in the marker's local space and builds a signed per-frame speed. It eases that speed
 * back to zero when no side is active, clamps the position between two edges, and moves the slide
 * area and the return-to-shelf container together. Arrow hints on each side appear when motion
 * starts, and fade out and disable when it stops, when it hits an edge, or two seconds after the
 * pointer enters the area.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.EnhancedTouch;
public class PlantAreaSlideHandler : MonoBehaviour
{
    /// <summary>
    /// Cap on how far the area moves in one frame. Speed is added to the position each frame with
    /// no deltaTime factor, and the cap is scaled by distanceRatio.
    /// </summary>
    private float maxSpeed = 18f;
    /// <summary>
    /// Speed gained per second at full distanceRatio, and speed lost per second while coasting with
    /// no side driving.
    /// </summary>
    private float accel = 20f;
    private float decel = 40;
    /// <summary>
    /// Bounds of slideArea.localPosition.x. Reaching either one zeroes the speed and hides that
    /// side's arrow.
    /// </summary>
    private float rightEdge = 550f;
    private float leftEdge = -1056f;
    private float speed;
    /// <summary>
    /// Width of the band inside each side of areaMarker that triggers scrolling. distanceRatio is 1
    /// at the outer edge and falls to 0 this far inward.
    /// </summary>
    private float detectorSize = 160f;
    public GameObject arrow_Left;
    public SimpleEntryAnimFade fade_Left;
    public SimpleEntryAnimHoriz move_Left;
    public GameObject arrow_Right;
    public SimpleEntryAnimFade fade_Right;
    public SimpleEntryAnimHoriz move_Right;
    public RectTransform slideArea;
    public RectTransform areaMarker;
    public RectTransform returnToShelfContainer;
    bool mouseActivated = true;
    /// <summary>
    /// Depth into the last active side band. It keeps its value while coasting and still bounds the
    /// clamp then. It is 0 until a band or shoulder is first used.
    /// </summary>
    float distanceRatio;

    /// <summary>
    /// Which way the area is driven this frame. The was* copies detect the frame a direction starts
    /// or stops.
    /// </summary>
    bool movingRight;
    bool wasMovingRight;
    bool movingLeft;
    bool wasMovingLeft;
    /// <summary>
    /// Whether the pointer was inside the area last frame, so the arrows flash only on entry.
    /// </summary>
    bool wasOverWindow;

    int delayedCallTweenID;

    /// <summary>
    /// Arrows start hidden, with their fade animations reset to the start state.
    /// </summary>
    void Start()
    {
        arrow_Right.SetActive(false);
        arrow_Left.SetActive(false);
        fade_Right.SetToStart();
        fade_Left.SetToStart();
    }

    /// <summary>
    /// Pointer position converted into areaMarker's local space with the main camera, so it can be
    /// compared directly with areaMarker.rect.
    /// </summary>
    Vector2 InputPos()
    {
        Vector2 pos = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(areaMarker, GlobalReferences.GetMousePos(), Camera.main, out pos);
        return pos;
    }

    void Update()
    {
        Vector3 slidePos = slideArea.localPosition;
        movingRight = false;
        movingLeft = false;

        Vector2 mousePos = InputPos();
        // The pointer counts as inside when it is at or above the rect's bottom and between its
        // left and right sides; there is no top check. Either shoulder button counts as inside
        // regardless of the pointer.
        if (mousePos.y >= areaMarker.rect.yMin && mousePos.x <= areaMarker.rect.xMax && mousePos.x >= areaMarker.rect.xMin || leftShoulderPressed || rightShoulderPressed)
        {
            if (!wasOverWindow)
                FlashBothArrows();

            // Pointer scrolling only happens when the object under the pointer belongs to this
            // handler, a Plant or a DeskItem.
            bool pickedUpPlant = false;
            GameObject objectUnderMouse = GlobalReferences.GetObjectUnderMouse();
            if (objectUnderMouse != null)
            {
                if (objectUnderMouse.GetComponentInParent<PlantAreaSlideHandler>() != null || objectUnderMouse.GetComponentInParent<Plant>() != null || objectUnderMouse.GetComponentInParent<DeskItem>() != null)
                    pickedUpPlant = true;
            }

            // The left band or the left shoulder pushes the content right. Example: a pointer 40
            // units inside xMin gives distanceRatio 1 - 40/160 = 0.75. Speed then grows by 0.75 *
            // 20 * deltaTime each frame, up to 0.75 * 18 = 13.5.
            if ((mousePos.x < areaMarker.rect.xMin + detectorSize && !rightShoulderPressed && (mouseActivated || UsingTouch()) && pickedUpPlant) || leftShoulderPressed)
            {
                if (leftShoulderPressed)
                    distanceRatio = 1;
                else
                    distanceRatio = 1f - (mousePos.x - areaMarker.rect.xMin) / detectorSize;
                movingRight = true;

                // On the first frame of this direction, speed restarts from zero, dropping any
                // coasting the other way, and the left arrow is shown.
                if (!wasMovingRight)
                {
                    speed = 0;
                    wasMovingRight = true;

                    arrow_Left.SetActive(true);
                    fade_Left.AnimateIn();
                    move_Left.AnimateIn();
                }
                speed += distanceRatio * accel * Time.deltaTime;
            }

            // Mirror of the left band: the right band or right shoulder makes speed negative,
            // moves the content left and shows the right arrow. A held shoulder blocks the
            // opposite band.
            if ((mousePos.x > areaMarker.rect.xMax - detectorSize && !leftShoulderPressed && (mouseActivated || UsingTouch()) && pickedUpPlant) || rightShoulderPressed)
            {
                if (rightShoulderPressed)
                    distanceRatio = 1;
                else
                    distanceRatio = 1f - (areaMarker.rect.xMax - mousePos.x) / detectorSize;
                movingLeft = true;

                if (!wasMovingLeft)
                {
                    speed = 0;
                    wasMovingLeft = true;

                    arrow_Right.SetActive(true);
                    fade_Right.AnimateIn();
                    move_Right.AnimateIn();
                }
                speed -= distanceRatio * accel * Time.deltaTime;
            }

            wasOverWindow = true;
        }
        else
        {
            wasOverWindow = false;
        }

        // With no side driving, speed decays toward zero at 40 per second and stops exactly at
        // zero rather than crossing it.
        if (!movingRight && !movingLeft)
        {
            if (speed > 0)
            {
                speed -= decel * Time.deltaTime;
                if (speed < 0)
                    speed = 0;
            }
            else if (speed < 0)
            {
                speed += decel * Time.deltaTime;
                if (speed > 0)
                    speed = 0;
            }
        }

        // Hides an arrow once its direction is no longer driven.
        if (wasMovingLeft && !movingLeft)
        {
            wasMovingLeft = false;

            HideArrow(fade_Right, move_Right);
        }

        if (wasMovingRight && !movingRight)
        {
            wasMovingRight = false;

            HideArrow(fade_Left, move_Left);
        }

        // The clamp uses the latest distanceRatio, so a shallow pointer depth also lowers the top
        // speed.
        speed = Mathf.Clamp(speed, -maxSpeed * distanceRatio, maxSpeed * distanceRatio);
        slidePos.x += speed;
        // At either edge the position snaps to that edge and momentum is dropped, so the next
        // frame starts from rest there.
        if (slidePos.x < leftEdge)
        {
            speed = 0;
            slidePos.x = leftEdge;
            HideArrow(fade_Right, move_Right);
        }
        if (slidePos.x > rightEdge)
        {
            speed = 0;
            slidePos.x = rightEdge;
            HideArrow(fade_Left, move_Left);
        }

        // The return-to-shelf container is kept at the same local position. FlashBothArrows reads
        // it to decide which arrows have room to move.
        returnToShelfContainer.localPosition = slidePos;
        slideArea.localPosition = slidePos;
    }

    /// <summary>
    /// Any active EnhancedTouch touch also lets the side bands work.
    /// </summary>
    bool UsingTouch()
    {
        return (UnityEngine.InputSystem.EnhancedTouch.Touch.activeTouches.Count > 0);
    }

    bool leftShoulderPressed
    {
        get
        {
            return Gamepad.current != null && Gamepad.current.leftShoulder.isPressed;
        }
    }

    bool rightShoulderPressed
    {
        get
        {
            return Gamepad.current != null && Gamepad.current.rightShoulder.isPressed;
        }
    }

    /// <summary>
    /// Shows each arrow whose direction still has room before its edge, then schedules
    /// HideBothArrows after 2 seconds. The previous delayed call is cancelled first, so repeated
    /// entries don't hide the arrows early.
    /// </summary>
    void FlashBothArrows()
    {
        LeanTween.cancel(delayedCallTweenID);

        if (returnToShelfContainer.localPosition.x < rightEdge)
        {
            arrow_Left.SetActive(true);
            fade_Left.AnimateIn();
            move_Left.AnimateOut();
        }
        if (returnToShelfContainer.localPosition.x > leftEdge)
        {
            arrow_Right.SetActive(true);
            fade_Right.AnimateIn();
            move_Right.AnimateOut();
        }

        delayedCallTweenID = LeanTween.delayedCall(2f, HideBothArrows).id;
    }

    /// <summary>
    /// Only arrows whose direction isn't being driven at that moment are hidden.
    /// </summary>
    void HideBothArrows()
    {
        if (!movingRight)
            HideArrow(fade_Left, move_Left);
        if (!movingLeft)
            HideArrow(fade_Right, move_Right);
    }

    /// <summary>
    /// Plays both out animations, then disables the arrow's object once the fade completes.
    /// </summary>
    void HideArrow(SimpleEntryAnimFade arrowAnim, SimpleEntryAnimHoriz arrowMoveAnim)
    {
        arrowMoveAnim.AnimateOut();
        arrowAnim.AnimateOut(
            () =>
            {
                DisableArrow(arrowAnim.gameObject);
            }
                );
    }

    void DisableArrow(GameObject arrow)
    {
        arrow.SetActive(false);
    }
}
