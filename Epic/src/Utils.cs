/*
 * Static index check that accepts zero and above and rejects every negative index.
 */
using UnityEngine;
using TMPro;
using Spine.Unity;

public static class Utils
{
    public static bool IndexIsValid(int index)
    {
        return index > -1;
    }   
}
