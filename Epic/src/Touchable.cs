/*
 * Subclasses Text; its Awake only runs the base Text setup.
 */
using UnityEngine;
using UnityEngine.UI;

public class Touchable : Text
{
    protected override void Awake()
    {
        base.Awake();
    }
}
