/*
 * Deactivates its game object on wake unless the UTC clock falls within a yearly window from
 * October 1 through the instant November 5 begins.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class HalloweenHider : MonoBehaviour
{

    void Awake()
    {
        if (!IsHalloween())
        {
            gameObject.SetActive(false);
        }
    }

    public static bool IsHalloween()
    {
        DateTime startDate = new DateTime(DateTime.UtcNow.Year, 10, 1);
        // Both dates are midnight, so November 5 itself counts only at exactly 00:00.
        DateTime endDate = new DateTime(DateTime.UtcNow.Year, 11, 5);

        //isHalloween
        if (DateTime.UtcNow >= startDate && DateTime.UtcNow <= endDate) return true;

        return false;
    }
}
