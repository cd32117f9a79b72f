/*
 * Marks a spot that a waiter can be sent to for a client. A click queues an order, and the order's
 * processing tells the linked client that the waiter has arrived.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PhotoZone : InteractiveObject {
    #region Vars

    [SerializeField]
    private ClientController clientController;
    [SerializeField]
    private SpriteRenderer spriteRenderer;

    #endregion

    #region Properties

    public ClientController ClientController
    {
        get
        {
            return clientController;
        }

        set
        {
            clientController = value;
        }
    }

    #endregion

    #region Monobehavior Callbacks

    protected override void Awake() {
        // The pointer offset is assigned before base.Awake runs.
        pointerVericalOffset = new Vector3(-420f, 0f, 0f);

        base.Awake();
    }

    public override void OnPointerDown(PointerEventData eventData) {
        // Clicks count only in the game scene and while CanClick is set.
        if(!GlobalSingletonBehaviour<TransitionManager>.I.CurrentSceneIsGame()) {
            return;
        }

        if(!CanClick) {
            return;
        }

        // Only one order can be pending; further clicks are ignored while a pointer exists.
        if(pointers.Count < 1) {
            AddOrder();
        }
    }

    #endregion

    #region Methods

    protected override IEnumerator Processing() {
        if(ClientController != null) {
            ClientController.WaiterArrived();
        }

        // The pointer is cleaned one frame after the client is notified.
        yield return null;
        CleanPointer();
    }

    #endregion
}
