/*
 * Pairs an event trigger type with the callback to run for it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[System.Serializable]
public class Entry {
   public EventTrigger.TriggerEvent callback;
   public EventTriggerType eventID;
}
