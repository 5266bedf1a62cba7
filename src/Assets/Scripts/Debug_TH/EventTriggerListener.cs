/*
 * Exposes pointer and selection events on a GameObject as plain delegate fields, so code can wire
 * handlers without inspector setup. Get attaches the component on demand. Each override forwards
 * the event to its delegate only when one is assigned.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class EventTriggerListener : UnityEngine.EventSystems.EventTrigger
{

    public delegate void VoidDelegate(UnityEngine.GameObject go);
    public delegate void VoidDelegate2(UnityEngine.GameObject go, UnityEngine.EventSystems.PointerEventData eventData);
    /// <summary>
    /// These are public fields: assigning with = replaces an earlier handler, while += chains
    /// handlers.
    /// </summary>
    public VoidDelegate onClick;
    public VoidDelegate onDown;
    public VoidDelegate onEnter;
    public VoidDelegate onExit;
    public VoidDelegate onUp;
    public VoidDelegate onSelect;
    public VoidDelegate onUpdateSelect;

    public VoidDelegate2 onClick2;

    /// <summary>
    /// Adds the component only when none exists, so repeated calls on one GameObject return the
    /// same listener and its delegates.
    /// </summary>
    static public EventTriggerListener Get(UnityEngine.GameObject go)
    {
        EventTriggerListener listener = go.GetComponent<EventTriggerListener>();
        if (listener == null) listener = go.AddComponent<EventTriggerListener>();
        return listener;
    }

    /// <summary>
    /// onClick has priority: onClick2, which also receives the event data, fires only while onClick
    /// is null.
    /// </summary>
    public override void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
    {
        if (onClick != null) onClick(gameObject);
        else if (onClick2 != null) onClick2.Invoke(gameObject, eventData);
    }

    public override void OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData)
    {
        if (onDown != null) onDown(gameObject);
    }

    public override void OnPointerEnter(UnityEngine.EventSystems.PointerEventData eventData)
    {

        if (onEnter != null) onEnter(gameObject);
    }

    public override void OnPointerExit(UnityEngine.EventSystems.PointerEventData eventData)
    {
        if (onExit != null) onExit(gameObject);
    }

    public override void OnPointerUp(UnityEngine.EventSystems.PointerEventData eventData)
    {
        if (onUp != null) onUp(gameObject);
    }
    public override void OnSelect(UnityEngine.EventSystems.BaseEventData eventData)
    {
        if (onSelect != null) onSelect(gameObject);
    }

    public override void OnUpdateSelected(UnityEngine.EventSystems.BaseEventData eventData)
    {
        if (onUpdateSelect != null) onUpdateSelect(gameObject);
    }
}
