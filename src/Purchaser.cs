/*
 * Start builds the product catalogue from the ProductId names and starts Unity IAP, which calls
 * back OnInitialized with the controller and extensions; BuyProductID, GetDescription and
 * RestorePurchases use those fields and so need that callback to have come first. A bought or
 * restored product reaches ProcessPurchase, which turns the id string back into a ProductId, adds
 * it to the saved data, flags the save dirty and then raises OnPurchaseCompleted.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// The in-app store: sells every ProductId as a non-consumable and records completed purchases in the save.
/// </summary>
public class Purchaser : MonoBehaviour, IStoreListener
{
    public event Action<PurchaseEventArgs> OnPurchaseCompleted;

    IStoreController controller;
    IExtensionProvider extensions;

    void Awake()
    {
        Dependencies.Set<Purchaser>(this);
    }

    void Start()
    {
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        // The enum names are the store ids, so Enum.Parse in ProcessPurchase maps them back.
        foreach (ProductId id in Enum.GetValues(typeof(ProductId)))
            builder.AddProduct(id.ToString(), ProductType.NonConsumable);
        UnityPurchasing.Initialize(this, builder);
    }

    public void BuyProductID(ProductId id)
    {
        controller.InitiatePurchase(id.ToString());
    }

    public string GetDescription(ProductId id)
    {
        return controller.products.WithID(id.ToString()).metadata.localizedDescription;
    }

    public void RestorePurchases()
    {
        // Restored products arrive through ProcessPurchase.
        extensions.GetExtension<IAppleExtensions>().RestoreTransactions(result => Debug.Log("Restore purchases: " + result));
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        this.controller = controller;
        this.extensions = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("Store initialization failed: " + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        var persistent = Dependencies.Get<Persistent>();
        persistent.SavedData.AddIAPProduct((ProductId)Enum.Parse(typeof(ProductId), e.purchasedProduct.definition.id));
        persistent.Dirty = true;
        if (OnPurchaseCompleted != null)
            OnPurchaseCompleted(e);
        // Complete tells Unity IAP the purchase is finished, so it is not handed over again as
        // pending.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        Debug.Log("Purchase failed: " + product.definition.id + " " + reason);
    }
}
