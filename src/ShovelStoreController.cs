/*
 * Shovel store popup. initStore builds one product row per shovel from the default list and loads
 * the active and inactive sprite sheets the rows use. It remembers the row that reports itself
 * selected and registers shovels sold by in-app purchase with the IAP manager. Buying goes by
 * coins, in-app purchase or a watched ad. Opened shovels are stored and then selected, and the
 * selection is persisted and reapplied to the shovel controller.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShovelStoreController : AbstractPopupScreenController, IAdsResultListener {

    public Transform listContainer;
    public ShovelStoreProductController productPrefab;

    /// <summary>
    /// Set at runtime by initStore rather than in the inspector.
    /// </summary>
    [HideInInspector]
    public Sprite[] shovelStoreImages;
    [HideInInspector]
    public Sprite[] shovelStoreInactiveImages;
    [HideInInspector]
    public ShovelStoreProductController selected;

    private List<ShovelStoreProductController> products;
    public CoinsCounterController coinsCounter;

    public ShowelController shovelController;

    public IAPManager iapManager;

    public AdsManager adsManager;
    private ShovelStoreProductController adsProduct;

    public void initStore()
    {
        products = new List<ShovelStoreProductController>();
        ShovelList productList = ShovelList.loadDefault();
        List<Shovel> tasks = productList.items;
        // Resources.LoadAll returns every sprite in the named sheet under SpriteSheets.
        shovelStoreImages = Resources.LoadAll<Sprite>("SpriteSheets/"+productList.imagesListName);
        shovelStoreInactiveImages = Resources.LoadAll<Sprite>("SpriteSheets/" + productList.inactiveImagesListName);
        ImprovementList impList = ImprovementList.loadDefault();
        // Replacing the map here drops rows registered by the improvements store.
        iapManager.products = new Dictionary<string, IAPProductController>();
        foreach (Shovel task in tasks) {
            ShovelStoreProductController inst = Instantiate<ShovelStoreProductController>(productPrefab, listContainer);
            inst.init(this, task);
            
            // If several rows report selected, the last one wins.
            if (inst.selected)
            {
                selected = inst;
            }
            products.Add(inst);
            if(task.iapProductId != null)
            {
                Improvement imp = impList.getByIAPId(task.iapProductId);
                inst.improvement = imp;
                iapManager.products[task.iapProductId] = inst;
            }
        }
    }

    public void onBuyShovel(ShovelStoreProductController product)
    {
        // The first matching rule applies: a coin price above zero, then an IAP id, then the ads
        // flag. A coin purchase stores the shovel as open, subtracts its price, refreshes every
        // row and selects it.
        if (product.shovel.coinsPrice > 0)
        {
            StateHolder.setShovelOpen(product.shovel);
            coinsCounter.onChangeCouns(-product.shovel.coinsPrice);
            product.setOpen();
            onCoinsUpdated();
            onSelectShovel(product);
        }
        else if (product.shovel.iapProductId != null)
        {
            iapManager.onBuyImprovement(product);
        }else if (product.shovel.ads)
        {
            adsProduct = product;
            adsManager.onViewAdsRequested(this);
        }
    }

    public void onSelectShovel(ShovelStoreProductController product)
    {
        // selected must already point to a row, which initStore sets when a row reports itself
        // selected.
        selected.setSelected(false);
        StateHolder.setShovelSelected(selected.shovel, false);
        product.setSelected(true);
        StateHolder.setShovelSelected(product.shovel, true);
        selected = product;
        shovelController.init();
    }

    public void onCoinsUpdated()
    {
        foreach(ShovelStoreProductController c in products)
        {
            c.onCoinsUpdated();
        }
    }

    public override void onClose()
    {
        Utils.clearTransform(listContainer);
        base.onClose();
    }

    public override void onDisplay()
    {
        initStore();
    }

    public override string getCaptionText()
    {
        return LanguageManager.getLocalizedStringByKey("screen.caption.shovel.store");
    }

    public void onAdsResult(bool result)
    {
        // Only a successful ad unlocks the remembered product; a failed one leaves it locked.
        if (result && adsProduct != null)
        {
            StateHolder.setShovelOpen(adsProduct.shovel);
            adsProduct.setOpen();
            onSelectShovel(adsProduct);
            adsProduct.updateState();
        }
    }
}
