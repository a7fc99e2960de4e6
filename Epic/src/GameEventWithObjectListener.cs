using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Connects a GameEventWithObject to the methods a scene wires into Response, passing the raised object.
/// </summary>
public class GameEventWithObjectListener : MonoBehaviour
{
    [System.Serializable]
    public class GameObjectEvent : UnityEvent<GameObject> { }

    public GameEventWithObject Event;
    public GameObjectEvent Response;

    void OnEnable()
    {
        Event.RegisterListener(this);
    }

    void OnDisable()
    {
        Event.UnregisterListener(this);
    }

    public void OnEventRaised(GameObject obj)
    {
        Response.Invoke(obj);
    }
}
