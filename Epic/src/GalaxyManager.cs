/*
 * Holds a reference to a SteamAchievements component and has no behaviour.
 */
using UnityEngine;

public class GalaxyManager : MonoBehaviour
{
    public SteamAchievements achievements;
}
