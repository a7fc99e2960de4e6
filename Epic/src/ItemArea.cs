/*
 * Serializable record holding a Transform, its storage area type and a save-blocking flag.
 */
using UnityEngine;
using System;

[Serializable]
public class ItemArea
{
    public Transform transform;
    public bool blockSavingInThisArea;
    public StorageAreaType areaType;
}
