/*
 * Links a hit area to the StorageArea it stands for.
 */
using UnityEngine;

public class StorageAreaHitArea : MonoBehaviour
{
    public StorageArea storageArea;
}
