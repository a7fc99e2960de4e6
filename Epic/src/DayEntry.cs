/*
 * Controls the day intro overlay. The OK button or the Submit input action closes it once, marking
 * the game as started and fading out its animated parts; each part destroys its own object when
 * its fade ends.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class DayEntry : MonoBehaviour
{
    private bool canClickOK = true;

    public GameObject zoomTooltip;

    public EntryAnimBase[] fadeAnimations;
    public EntryAnimBase[] fadeAnimations_ZoomTooltip;
    public EntryAnimBase[] fadeAnimations_ZoomTooltip_Standalone;
    public EntryAnimBase[] fadeAnimations_ZoomTooltip_Switch;

    public PlayerInput playerInput;
    private InputAction submitAction;

    /// <summary>
    /// The Submit action is looked up once and kept. Subscribing here and unsubscribing in
    /// OnDisable leaves exactly one handler attached while the component is enabled.
    /// </summary>
    private void OnEnable()
    {
        if (submitAction == null)
        {
            submitAction = playerInput.actions["Submit"];
        }

        submitAction.performed += OnSubmit;
    }

    private void OnDisable()
    {
        submitAction.performed -= OnSubmit;
    }

    // Start is called before the first frame update
    void Start()
    {
		if (PlayerData.instance.hasStartedGame)
		{
			zoomTooltip.SetActive(false);
			// Returning players skip the zoom tooltip and the intro closes itself, through the same
			// one-close guard as OK.
			LeanTween.delayedCall( 3f, OnClickOK );
		}
	}

	void AnimateOut()
    {
        for(int i = 0; i < fadeAnimations.Length; i++)
        {
            // Each iteration gets a fresh local, so each callback destroys its own animation and
            // not the last one in the array.
            var anim = fadeAnimations[i];
            anim.AnimateOut(() => OnAnimatedOut(anim));
        }
        for (int i = 0; i < fadeAnimations_ZoomTooltip.Length; i++)
        {
            var anim = fadeAnimations_ZoomTooltip[i];
            anim.AnimateOut(() => OnAnimatedOut(anim));
        }
        for (int i = 0; i < fadeAnimations_ZoomTooltip_Standalone.Length; i++)
        {
            var anim = fadeAnimations_ZoomTooltip_Standalone[i];
            anim.AnimateOut(() => OnAnimatedOut(anim));
        }
    }

    private void OnSubmit(InputAction.CallbackContext obj)
    {
        OnClickOK();
    }

    public void OnClickOK()
    {
        // canClickOK makes every later OK click, Submit or delayed auto-close do nothing after the
        // first.
        if (canClickOK)
        {
            PlayerData.instance.hasStartedGame = true;
            canClickOK = false;
            AnimateOut();
        }
    }

    void OnAnimatedOut(EntryAnimBase anim)
    {
        Destroy(anim.gameObject);
    }
}
