/*
 * Fills an improvements store item from its Improvement: a sprite from Sprites/Shop/ at native
 * size, a localized title and description, the price text as given, and the same one-time lock on
 * the buy button as the base class.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImprovementsStoreProductController : IAPProductController {
    public const string STORE_IMAGES_PATH = "Sprites/Shop/";
    public Image productImage;
    public Text title;
    public Text description;
    public Text priceText;

    public override void initController()
    {
        productImage.sprite = Resources.Load<Sprite>(STORE_IMAGES_PATH + improvement.imageName);
        productImage.SetNativeSize();
        title.text = LanguageManager.getLocalizedStringByKey(improvement.titleKey);
        description.text = LanguageManager.getLocalizedStringByKey(improvement.descriptionKey);
        priceText.text = improvement.price;
        buyButton.interactable = !(StateHolder.isProductPurchased(improvement.iapId) && improvement.oneTime);
    }
}
