using UnityEngine;
using UnityEngine.EventSystems;

[SerializeField]
public class Entry {
   public EventTrigger.TriggerEvent callback;
   public EventTriggerType eventID;
}
