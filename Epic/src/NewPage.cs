/*
 * Shows a newly added page that flies up from below and scales into a row with its siblings. It
 * then waits for a click and flies back into the plant book, where it is destroyed. Init must be
 * called with the page's index and the total count; it lays out the row and starts staggered
 * tweens. Clicks come from both the PlayerInput "Click" action and a mouse check in Update, and
 * Close acts only once the scale-in has finished.
 */
using UnityEngine.InputSystem;
using UnityEngine;
using UnityEngine.UI;
using System;

public class NewPage : MonoBehaviour
{
    public Image image_Page;
    bool readyToClose;
    Transform plantBook;
    public EntryAnimBase tooltipTextAnim;
    public EntryAnimBase tooltipSwitchAnim;
    int i;

    PlayerInput playerInput;
    InputAction clickAction;


    private void OnEnable()
    {
        if (playerInput == null)
            playerInput = FindObjectOfType<PlayerInput>();

        if (clickAction == null)
            clickAction = playerInput.actions["Click"];

        clickAction.performed += OnClickAction;
    }
    
    private void OnDisable()
    {
        clickAction.performed -= OnClickAction;
    }

    public void Init(int totalPagesBeingAdded, int _i, Sprite page, Transform _plantBook)
    {
        i = _i;
        plantBook = _plantBook;
        image_Page.sprite = page;

        float width = 900;
        // With one page this divides by zero and gives infinity, so actualSpacing becomes 600 and
        // the page sits at x 0.
        float spacing = width / (totalPagesBeingAdded-1);
        float maxPageWidth = 600;
        // Spacing is capped at 600. For 3 pages it is 450, placing them at -450, 0 and 450. For 2
        // pages it is capped to 600 with leftEdge 150, placing them at -300 and 300.
        float actualSpacing = Mathf.Clamp(maxPageWidth, 0, spacing);
        float leftEdge = (width - (actualSpacing * (totalPagesBeingAdded-1))) * 0.5f;
        var localPos = new Vector3(-width * 0.5f + leftEdge + actualSpacing * i, 0, 0);

        transform.position = new Vector3(0, -5, 0);
        transform.localScale = Vector3.zero;

        tooltipTextAnim.gameObject.SetActive(false);

        float animTime = 1;
        float delay = 0.3f;
        // Each page starts i seconds after the first, and its move lasts 0.3 seconds longer than
        // its scale.
        float moveI = i;

        LeanTween.moveLocal(gameObject, localPos, animTime + delay).setDelay(moveI).setEase(LeanTweenType.easeOutCubic);
        LeanTween.scale(gameObject, Vector3.one, animTime).setDelay(moveI).setEase(LeanTweenType.easeOutCubic).setOnComplete(() => {
            tooltipTextAnim.gameObject.SetActive(true);
            tooltipTextAnim.AnimateIn();
            readyToClose = true;
        });
        // The page-turn sound waits for this page's staggered start.
        LeanTween.delayedCall(moveI, PlaySFX);
    }

    void PlaySFX()
    {
        SoundManager.Instance.PlaySingleWithPitch(SoundManager.Instance.sfx.GetPageTurn(), 1, UnityEngine.Random.Range(0.8f,1.2f));
    }

    void OnClickAction(InputAction.CallbackContext obj)
    {
        Close();
    }

    void Update()
    {
        if (Mouse.current != null)
        {
            if (Mouse.current.leftButton.wasPressedThisFrame)
            {
                Close();
            }
        }
    }

    void Close()
    {
        if (readyToClose)
        {
            tooltipTextAnim.AnimateOut();
            // Cleared at once, so a second Close in the same frame, from the action and from
            // Update, does nothing.
            readyToClose = false;

            float animTime = 1;
            // Closing staggers 0.3 seconds per index, and the object is destroyed when the
            // vertical move completes.
            float delay = i * 0.3f;
            LeanTween.scale(gameObject, Vector3.zero, animTime).setEase(LeanTweenType.easeInCubic).setDelay(delay);
            LeanTween.moveX(gameObject, plantBook.position.x, animTime).setEase(LeanTweenType.easeInCubic).setDelay(delay);
            LeanTween.moveY(gameObject, plantBook.position.y, animTime).setEase(LeanTweenType.easeInOutCubic).setDelay(delay).setOnComplete(() =>
            {
                Destroy(gameObject);
            });

            SoundManager.Instance.PlaySingleWithPitch(SoundManager.Instance.sfx.GetPageTurn(), 1, UnityEngine.Random.Range(0.8f, 1.2f));
        }
    }
}
