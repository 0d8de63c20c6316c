/*
 * Base class for a store item's UI: init links it to the IAPManager and its Improvement and must
 * run before a buy click, the buy button forwards to the manager, and onPurchased applies the
 * effects, locks the button for one-time products and calls the subclass hook.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class IAPProductController : MonoBehaviour {
    public Button buyButton;
    public Improvement improvement;
    private IAPManager iapManager;

    public void init(IAPManager iapManager, Improvement improvement)
    {
        this.iapManager = iapManager;
        this.improvement = improvement;
        this.buyButton.interactable = !(StateHolder.isProductPurchased(improvement.iapId) && improvement.oneTime);
        this.initController();
    }

    public void onBuyClick()
    {
        iapManager.onBuyImprovement(this);
    }

    public void onPurchased()
    {
        improvement.applyEffects();
        if (improvement.oneTime && buyButton != null)
        {
            buyButton.interactable = false;
        }
        this.onProductPurchased();
    }

    public virtual void onProductPurchased()
    {
    }

    public abstract void initController();
}
