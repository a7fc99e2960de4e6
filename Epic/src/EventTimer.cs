/*
 * Fills a bar toward tokensRequired, either automatically at tokensPerSecond each frame or in
 * steps through EarnTokens and OnTokenApplied. Once full it pulses and raises onReadyEvent. Reset
 * empties the bar and can pause it; End stops automatic filling while direct calls still work.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class EventTimer : MonoBehaviour {

    bool isPlaying = true;
    public bool playingFromStart = true;

    public Image innerBar;

    public float tokensPerSecond = 1;
    public int tokensRequired = 10;
    public float currentTokens = 0f;

    public GameEvent onReadyEvent;
    public GameEvent onEarnedTokenEvent;


    /// <summary>
    /// Set by End and never cleared in this class; it blocks only the per-frame accrual.
    /// </summary>
    bool dayEnded;

    float timePassedSinceLastToken;

    public BrightnessPulser pulser;

    public TokenEffect tokenEffect;

    public AudioClip onTokenEarnedSfx;

    void Awake()
    {
        isPlaying = playingFromStart;
        UpdateDisplay();
    }

    void Start()
    {
        UpdateDisplay();
    }
	
	// Update is called once per frame
	void Update () {
        if (isPlaying && !dayEnded)
        {
            // Example: at 1 token per second and 10 required, an empty bar fills in about 10
            // seconds. onEarnedTokenEvent is raised on every one of these frames.
            if (currentTokens < tokensRequired)
                EarnTokens(tokensPerSecond * Time.deltaTime, Vector3.zero, false);

            UpdateDisplay();
        }
    }

    public void OnTokenApplied()
    {
        // Tokens that land once the bar is full add nothing and do not raise the ready event again.
        if (currentTokens >= tokensRequired)
            return;

        currentTokens++;

        // A fractional count such as 9.5 becomes 10.5 after the increment and is clamped back to
        // 10, which keeps IsReady's exact comparison true.
        if (currentTokens > tokensRequired)
        {
            currentTokens = tokensRequired;
        }

        if (IsReady() && onReadyEvent != null) onReadyEvent.Raise();

        UpdateDisplay();

        // Cancelling first restarts the bounce from scale 1.1 when tokens arrive in quick
        // succession.
        LeanTween.cancel(gameObject);
        gameObject.transform.localScale = Vector3.one * 1.1f;
        LeanTween.scale(gameObject, Vector3.one, 0.8f).setEase(LeanTweenType.easeOutElastic);

        SoundManager.Instance.PlaySingle(onTokenEarnedSfx, 0.4f);
    }

    public void EarnMaxTokens(Vector3 pos, bool showEffect = true)
    {
        EarnTokens(tokensRequired, pos, showEffect);
    }

    public void EarnTokens(float tokens, Vector3 pos, bool showEffect = true)
    {
        if (tokens <= 0) return;

        if (currentTokens >= tokensRequired)
            return;

        if (onEarnedTokenEvent != null)
        {
            onEarnedTokenEvent.Raise();
        }
        if (showEffect)
        {
            // With the effect on, the count is not added here; only the rounded-up amount (2.3
            // becomes 3) and the position go to tokenEffect.
            tokenEffect.DoEffect(Mathf.CeilToInt(tokens), pos);
        }
        else
        {
            currentTokens += tokens;

            if (currentTokens > tokensRequired)
            {
                currentTokens = tokensRequired;
            }
            if (IsReady() && onReadyEvent != null) onReadyEvent.Raise();
        }
    }
    void UpdateDisplay()
    {
        if (IsReady())
        {
            pulser.StartPulse();
        }

        // Fill is the plain ratio, for example 4 of 10 gives 0.4.
        innerBar.fillAmount = currentTokens / tokensRequired;
    }

    public bool IsReady()
    {
        // Exact float equality works because every path that adds tokens clamps to tokensRequired.
        return currentTokens == tokensRequired;
    }

    public void Reset(bool stop = false)
    {
        pulser.StopPulse();

        // stop true leaves the bar empty and paused until Play is called; dayEnded is not cleared.
        isPlaying = !stop;
        timePassedSinceLastToken = 0;
        currentTokens = 0;
        UpdateDisplay();


    }

    public void Play()
    {
        isPlaying = true;
    }

    public void End()
    {
        dayEnded = true;
    }

}
