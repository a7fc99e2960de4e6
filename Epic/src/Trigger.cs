/*
 * Groups a trigger type with a plant, an item, a named trigger and a flag, serialized so Unity can
 * edit it inline.
 */
using UnityEngine;

[System.Serializable]
public class Trigger
{
    public TriggerType triggerType;
    public PlantData plant;
    public ItemData item;
    public NamedTrigger namedTrigger;
    public bool triggerMustNotBeSet;
}
