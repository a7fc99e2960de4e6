/*
 * Keeps the explore timer component disabled, so it cannot fill, until explore is activated in
 * player data. Earning explore tokens, or starting with some, activates it permanently.
 */
using UnityEngine;

public class ExploreEventHandler : MonoBehaviour
{
    public EventTimer exploreTimer;

    void Awake()
    {
        exploreTimer.enabled = PlayerData.instance.exploreHasBeenActivated;
    }

    void Start()
    {
        if (PlayerData.instance.currentExploreTokens > 0)
        {
            OnEarnedExploreTokens();
        }
    }
    public void OnEarnedExploreTokens()
    {
        if (!PlayerData.instance.exploreHasBeenActivated)
        {
            exploreTimer.enabled = true;
            PlayerData.instance.exploreHasBeenActivated = true;
        }
    }
}
