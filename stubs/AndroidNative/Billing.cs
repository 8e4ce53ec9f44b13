// Stand-in for the Android native plug-in's billing service (AndroidInAppPurchaseManager, CEvent,
// BillingResult), which needs a store: it answers at the next frame, and a purchase is unpaid
// unless a test's own call has set the store to pay.
using System;
using System.Collections.Generic;
using UnityEngine;

public class CEvent
{
    public readonly object data;

    public CEvent(object data)
    {
        this.data = data;
    }
}

public class BillingResult
{
    public readonly bool isSuccess;
    public readonly int response;
    public readonly string message;

    public BillingResult(bool isSuccess, int response, string message)
    {
        this.isSuccess = isSuccess;
        this.response = response;
        this.message = message;
    }
}

public class AndroidInventory
{
    public readonly List<string> purchases = new List<string>();
}

public class AndroidInAppPurchaseManager
{
    public static readonly AndroidInAppPurchaseManager instance = new AndroidInAppPurchaseManager();

    readonly Dictionary<string, List<Action<CEvent>>> listeners = new Dictionary<string, List<Action<CEvent>>>();
    bool pays;

    public readonly AndroidInventory inventory = new AndroidInventory();

    /// <summary>Only a test's own call sets the store to pay; nothing in the game, the scene or the example does.</summary>
    public void SetPaying(bool paying)
    {
        pays = paying;
    }

    public void addEventListener(string eventName, Action<CEvent> handler)
    {
        if (!listeners.ContainsKey(eventName)) {
            listeners[eventName] = new List<Action<CEvent>>();
        }
        listeners[eventName].Add(handler);
    }

    public void removeEventListener(string eventName, Action<CEvent> handler)
    {
        if (listeners.ContainsKey(eventName)) {
            listeners[eventName].Remove(handler);
        }
    }

    public void loadStore()
    {
        Console.WriteLine("[billing] connecting to the store");
        answer("on_billing_setup_finished", new BillingResult(true, 0, "Setup successful."));
    }

    public void purchase(string productId)
    {
        Console.WriteLine("[billing] purchase " + productId + (pays ? ": paid" : ": unpaid"));
        if (pays) {
            inventory.purchases.Add(productId);
            answer("on_product_purchased", new BillingResult(true, 0, "Purchased."));
        } else {
            answer("on_product_purchased", new BillingResult(false, 1, "User canceled."));
        }
    }

    public void retrieveProducDetails()
    {
        Console.WriteLine("[billing] restoring " + inventory.purchases.Count + " purchases");
        answer("on_retrieve_produc_finished", new BillingResult(true, 0, "Inventory retrieved."));
    }

    void answer(string eventName, BillingResult result)
    {
        Engine.Later(() => {
            List<Action<CEvent>> handlers;
            if (listeners.TryGetValue(eventName, out handlers)) {
                foreach (Action<CEvent> handler in handlers.ToArray()) {
                    handler(new CEvent(result));
                }
            }
        });
    }
}
