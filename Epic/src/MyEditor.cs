using UnityEngine;

/// <summary>
/// The day planner: on start lists each day's prologue and visits, and holds the secret drawer's
/// rewards and the magic viewer's map locations that the plant checks search.
/// </summary>
public class MyEditor : MonoBehaviour
{
    public static readonly Color triggerColour = new Color(1f, 0.8f, 0.3f);

    public AllCharacterVisits allVisits;
    public Transform container;
    public GameObject prologuePrefab;
    public GameObject visitPrefab;
    public EventReward drawerRewards;
    public string[] magicViewerMapLocations;

    void Start()
    {
        for (int d = 0; d < allVisits.days.Length; d++)
        {
            // Days past the last prologue line (such as post-game days) have no prologue.
            if (d < allVisits.prologue.Length)
            {
                Instantiate(prologuePrefab, container).GetComponent<MyEditor_Prologue>().SetDay(d + 1);
            }

            // Day and visit are passed 1-based by position, matching the indices the plant checks use.
            for (int v = 0; v < allVisits.days[d].visits.Length; v++)
            {
                Instantiate(visitPrefab, container).GetComponent<MyEditor_Visit>().SetVisit(allVisits.days[d].visits[v], v + 1, d + 1);
            }
        }
    }
}
