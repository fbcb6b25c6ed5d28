/*
 * Fires a named mission event from a scene object. With enableClick set, a plain click fires it.
 * Otherwise the player must apply a held inventory item whose type is in activatorType, by
 * clicking, dropping, or releasing the mouse while hovering. If the wrong item or no item is used,
 * the message with messageId is shown. Each attempt is reported to Spy under a signal name, which
 * is the InteractiveItem description or the object name plus "-SN".
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Linq;

/// <summary>
/// Компонент для миссионых объектов
/// </summary>
public class MissionObject : MonoBehaviour, IPointerClickHandler, IDropHandler
{
    public string eventName;
    public ItemTypes[] activatorType;
    public string messageId;
    public bool enableClick;

    public GameObject dependecyObject;
    public GameObject[] dependecyObjects;

    private bool onActive;
    // The frame of the last Drop: a release seen both by the event system and by Update drops once.
    private int dropFrame = -1;

    public void OnDrop(PointerEventData eventData)
    {
        // A drop counts only for objects that require an item; click-only objects ignore drops.
        if (!enableClick)
        {
            Drop();
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Help mode swallows the click, so no event fires and nothing is reported.
        if (Helpview.inst.HelpMode)
            return;

        Debug.Log("MissionObject: Начинаем действие ...");
        
        if (enableClick)
        {
            Debug.Log("MissionObject: ... Действие по простому нажатию");

            MissionEventsManager.inst.HandleEvent(eventName, gameObject);

            string signalName = gameObject.name + "-SN";
            InteractiveItem interactiveItem = gameObject.GetComponent<InteractiveItem>();

            // A non-empty InteractiveItem description replaces the default signal name.
            if (interactiveItem != null && interactiveItem.description != null && interactiveItem.description != string.Empty)
                signalName = interactiveItem.description.ToString();

            Spy.Inform(Spy.Act.ItemUse, signalName );
        }
        else
        {
            Drop();
        }
        Debug.Log("MissionObject: ... Закончили действие");
    }

    void Drop()
    {
        if (dropFrame == Time.frameCount)
            return;
        dropFrame = Time.frameCount;
        InteractiveItem interactiveItem = gameObject.GetComponent<InteractiveItem>();
        InventoryItem heldItem = InventoryController.InHands;

        string signalName = gameObject.name + "-SN";

        if (interactiveItem != null && interactiveItem.description != null && interactiveItem.description != string.Empty)
            signalName = interactiveItem.description.ToString();

        // Both conditions must hold: something is in hand and its type is one of the accepted
        // activators.
        if (heldItem != null && activatorType.Contains((heldItem.itemType)))
        {
            Debug.Log("MissionObject: ... Действие по применению '" + InventoryController.InHands.name + "' - событие " + eventName);

            MissionEventsManager.inst.HandleEvent(eventName, gameObject);

            Spy.Inform(Spy.Act.ItemApply, heldItem.itemType.ToString(), signalName, Spy.Success);
        }
        else if (!string.IsNullOrEmpty(messageId))
        {
            Debug.Log("MissionObject: ... просто выводим сообщение " + messageId);
            MessagesView.ShowMessageByCode(messageId, 3);

            Spy.Inform(Spy.Act.ItemApply, heldItem != null ? heldItem.itemType.ToString() : string.Empty, signalName, Spy.NotSuccess);
        }
    }

    /// <summary>
    /// Unity calls OnMouseOver and OnMouseExit only for objects with a collider. The flag records
    /// whether the pointer is currently over this object.
    /// </summary>
    private void OnMouseOver()
    {
        onActive = true;
    }

    private void OnMouseExit()
    {
        onActive = false;
    }

    private void OnMouseClick()
    {
        // As with OnDrop, click-only objects take no item on release.
        if (onActive && !enableClick)
            Drop();
    }

    void Update()
    {
        // Update polls for a left-button release every frame. While the pointer is over an object
        // that needs an item, this path calls Drop, once a frame with the click and drop handlers.
        if (Input.GetMouseButtonUp(0))
        {
            OnMouseClick();
        }
    }

}
