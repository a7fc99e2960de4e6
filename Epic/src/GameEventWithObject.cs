using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An event channel asset that carries a GameObject to every registered listener.
/// </summary>
[CreateAssetMenu]
public class GameEventWithObject : ScriptableObject
{
    readonly List<GameEventWithObjectListener> listeners = new List<GameEventWithObjectListener>();

    public void Raise(GameObject obj)
    {
        for (int i = listeners.Count - 1; i >= 0; i--)
        {
            listeners[i].OnEventRaised(obj);
        }
    }

    public void RegisterListener(GameEventWithObjectListener listener)
    {
        listeners.Add(listener);
    }

    public void UnregisterListener(GameEventWithObjectListener listener)
    {
        listeners.Remove(listener);
    }
}
