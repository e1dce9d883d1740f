using System.Collections.Generic;
using UnityEngine.Events;

/// <summary>
/// Named events: one UnityEvent per name. Listeners are added and removed by name, and
/// TriggerEvent invokes every listener of that name.
/// </summary>
public class EventControl
{
    private static EventControl instance;

    private Dictionary<string, UnityEvent> eventDictionary = new Dictionary<string, UnityEvent>();

    // enable as singleton
    public static EventControl i {
        get {
            if (instance == null)
                instance = new EventControl();
            return instance;
        }
    }

    public void StartListening(string eventName, UnityAction listener)
    {
        UnityEvent thisEvent;
        if (!eventDictionary.TryGetValue(eventName, out thisEvent))
        {
            thisEvent = new UnityEvent();
            eventDictionary.Add(eventName, thisEvent);
        }
        thisEvent.AddListener(listener);
    }

    public void StopListening(string eventName, UnityAction listener)
    {
        UnityEvent thisEvent;
        if (eventDictionary.TryGetValue(eventName, out thisEvent))
        {
            thisEvent.RemoveListener(listener);
        }
    }

    public void TriggerEvent(string eventName)
    {
        UnityEvent thisEvent;
        if (eventDictionary.TryGetValue(eventName, out thisEvent))
        {
            thisEvent.Invoke();
        }
    }
}
