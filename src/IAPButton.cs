using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A button that buys its product through the Purchaser and can show the store's description.
/// </summary>
public class IAPButton : MonoBehaviour
{
    public ProductId ProductId;

    void Start()
    {
        GetComponent<Button>().onClick.AddListener(() => Dependencies.Get<Purchaser>().BuyProductID(ProductId));
    }

    public void UpdateTextFromDescription()
    {
        GetComponentInChildren<Text>().text = Dependencies.Get<Purchaser>().GetDescription(ProductId);
    }
}
