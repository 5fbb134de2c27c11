// The game's own purchase service (missing from the sources, written for this build from its callers).
using System;
using System.Collections.Generic;
using UnityEngine;
using Billing;

/// <summary>
/// The game's in-app purchase service (one instance). It maps the game's product keys to store product ids,
/// fills Registry.productPrices from the store's prices, buys and restores through the app store, and tells
/// the UI through its static events. A cancelled purchase grants nothing and only ends the waiting state.
/// </summary>
public class StoreService
{
    public static event Action OnPurchaseDone;
    public static event Action<bool> OnUnlockAll;
    public static event Action<int> OnUnlockGems;
    public static event Action OnGotPrices;
    public static event Action OnDisableWaiting;

    static StoreService instance;

    // Product keys and store ids; the ids are the keys of Registry.productPrices.
    static readonly Dictionary<string, string> products = new Dictionary<string, string>
    {
        { "UNLOCK_ALL", "com.tabtale.ponyexplorer.fullversion" },
        { "REMOVE_ADS", "com.tabtale.ponyexplorer.noads" },
        { "UNLOCK_GEMS_5", "com.tabtale.ponyexplorer.pile" },
        { "UNLOCK_GEMS_10", "com.tabtale.ponyexplorer.bag" },
        { "UNLOCK_GEMS_25", "com.tabtale.ponyexplorer.chest" },
        { "UNLOCK_GEMS_50", "com.tabtale.ponyexplorer.mountain" },
    };

    public StoreService()
    {
        if (instance == null)
            instance = this;
        RequestPrices();
    }

    public static StoreService GetInstance()
    {
        if (instance == null)
            new StoreService();
        else if (Registry.productPrices == null)
            instance.RequestPrices();
        return instance;
    }

    /// <summary>The store product id for a product key, or null for an unknown key.</summary>
    public static string GetProduct(string key)
    {
        string id;
        if (key != null && products.TryGetValue(key, out id))
            return id;
        return null;
    }

    public void purchaseProduct(string productId)
    {
        if (KeyOf(productId) == null)
        {
            Debug.LogWarning("StoreService: unknown product " + productId);
            RaiseDisableWaiting();
            return;
        }
        AppStore.Purchase(productId, OnPurchaseFinished);
    }

    public void restoreCompletedTransactions()
    {
        AppStore.RestoreTransactions(OnRestoreFinished);
    }

    void RequestPrices()
    {
        Dictionary<string, string> prices = AppStore.GetPrices(products.Values);
        if (prices == null || prices.Count == 0)
            return;
        if (Registry.productPrices == null)
            Registry.productPrices = new Dictionary<string, string>();
        foreach (KeyValuePair<string, string> price in prices)
            Registry.productPrices[price.Key] = price.Value;
        if (OnGotPrices != null)
            OnGotPrices();
    }

    void OnPurchaseFinished(string productId, bool paid)
    {
        if (!paid)
        {
            Debug.Log("StoreService: purchase not paid: " + productId);
            RaiseDisableWaiting();
            return;
        }
        Debug.Log("StoreService: purchase paid: " + productId);
        Grant(productId, true);
        if (OnPurchaseDone != null)
            OnPurchaseDone();
        RaiseDisableWaiting();
    }

    void OnRestoreFinished(List<string> productIds)
    {
        bool restored = false;
        if (productIds != null)
        {
            foreach (string id in productIds)
            {
                string key = KeyOf(id);
                // Only the lasting products come back; gem packs are used up when bought.
                if (key == "UNLOCK_ALL" || key == "REMOVE_ADS")
                {
                    Grant(id, false);
                    restored = true;
                }
            }
        }
        if (restored && OnPurchaseDone != null)
            OnPurchaseDone();
        RaiseDisableWaiting();
    }

    void Grant(string productId, bool isNewPurchase)
    {
        string key = KeyOf(productId);
        switch (key)
        {
        case "UNLOCK_ALL":
            PlayerPrefs.SetInt("allUnlocked", 1);
            Registry.nupirkta = "taip";
            LevelManager.GetInstance().removeLocks();
            if (OnUnlockAll != null)
                OnUnlockAll(isNewPurchase);
            // The handlers set the full version and save it; with none listening it is kept here.
            if (Registry.pilnas != "taip")
            {
                Registry.pilnas = "taip";
                SaveManager.SaveData();
            }
            break;
        case "REMOVE_ADS":
            PlayerPrefs.SetInt("adsRemoved", 1);
            break;
        case "UNLOCK_GEMS_5":
        case "UNLOCK_GEMS_10":
        case "UNLOCK_GEMS_25":
        case "UNLOCK_GEMS_50":
            int gems = GemsOf(key);
            // The listening page adds the gems and updates its labels; with none listening they are added here.
            if (OnUnlockGems != null)
                OnUnlockGems(gems);
            else
                Registry.totalGems += gems;
            break;
        }
    }

    // The gem amounts are the ones the ministore buttons show (MinistorePageUI.SetCrystalAmountsMostPopularSaleRibbons).
    static int GemsOf(string key)
    {
        string setting = "ministoreCrystalsAmount4", fallback = "50";
        if (key == "UNLOCK_GEMS_5") { setting = "ministoreCrystalsAmount1"; fallback = "6"; }
        else if (key == "UNLOCK_GEMS_10") { setting = "ministoreCrystalsAmount2"; fallback = "10"; }
        else if (key == "UNLOCK_GEMS_25") { setting = "ministoreCrystalsAmount3"; fallback = "26"; }
        int gems;
        if (!int.TryParse(Settings.getGameData(setting, fallback), out gems))
            gems = int.Parse(fallback);
        return gems;
    }

    static string KeyOf(string productId)
    {
        if (productId == null)
            return null;
        foreach (KeyValuePair<string, string> product in products)
            if (product.Value == productId)
                return product.Key;
        return null;
    }

    static void RaiseDisableWaiting()
    {
        if (OnDisableWaiting != null)
            OnDisableWaiting();
    }
}
