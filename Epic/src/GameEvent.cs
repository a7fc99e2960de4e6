using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An event channel asset: Raise calls every registered listener, the most recently registered first.
/// </summary>
[CreateAssetMenu]
public class GameEvent : ScriptableObject
{
    readonly List<GameEventListener> listeners = new List<GameEventListener>();

    public void Raise()
    {
        for (int i = listeners.Count - 1; i >= 0; i--)
        {
            listeners[i].OnEventRaised();
        }
    }

    public void RegisterListener(GameEventListener listener)
    {
        listeners.Add(listener);
    }

    public void UnregisterListener(GameEventListener listener)
    {
        listeners.Remove(listener);
    }
}
