/*
 * Store popup that lists every improvement whose store field equals STORE_ID, one row per item.
 * Each row is registered with the IAP manager by its IAP id, and the rows are removed on close.
 */
using UnityEngine;
using System.Collections.Generic;

public class ImprovementsStoreController : AbstractPopupScreenController {

    public Transform listContainer;
    public IAPProductController productPrefab;
    public IAPManager iapManager;

    private ImprovementList productList;

    public CoinsCounterController coins;

    public const int STORE_ID = 0;

    public void initStore()
    {
        Debug.Log("initStore");
        // The IAP manager's product map is replaced on each display, and the shovel store replaces
        // it too, so it holds the rows of whichever store was shown last. Duplicate IAP ids keep
        // the last row.
        iapManager.products = new Dictionary<string, IAPProductController>();
        productList = ImprovementList.loadDefault();
        List<Improvement> tasks = productList.items;
        foreach (Improvement task in tasks) {
            if (task.store == STORE_ID)
            {
                IAPProductController inst = Instantiate<IAPProductController>(productPrefab, listContainer);
                inst.init(iapManager, task);
                iapManager.products[task.iapId] = inst;
            }
        }
    }

    public override string getCaptionText()
    {
        return LanguageManager.getLocalizedStringByKey("screen.caption.store");
    }

    public override void onDisplay()
    {
        initStore();
    }

    public override void onClose()
    {
        Utils.clearTransform(listContainer);
        base.onClose();
    }
}
