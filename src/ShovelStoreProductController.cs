/*
 * Shows one shovel as a store entry. init stores the shovel and its store; updateState then reads
 * open, selected and coin state from StateHolder to choose the image, the button's interactable
 * state and the label. Clicking an open shovel asks the store to select it; otherwise the store is
 * asked to buy it. The store can call setSelected, setOpen and onCoinsUpdated to refresh the entry
 * without a full update. A completed purchase refreshes the state and selects the shovel.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShovelStoreProductController : IAPProductController {
    public Button button;
    public Image shovelImage;
    public Text mainText;
    public Text coinsPriceText;
    public GameObject coinsPrice;

    public const string SHOVEL_SPRITES_PATH = "Sprites/Shovels/";

    public Shovel shovel;

    private bool open;

    private ShovelStoreController store;
    public bool selected;

        // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }

    public void init(ShovelStoreController store, Shovel shovel) {
        this.shovel = shovel;
        this.store = store;
        updateState();
    }

    public void updateState() {
        open = StateHolder.isShovelOpen(shovel);
        selected = StateHolder.isShovelSelected(shovel);
        // storeImageIdx indexes both store image arrays, so each array needs an entry at every
        // shovel's index.
        shovelImage.sprite = open ? store.shovelStoreImages[shovel.storeImageIdx] : store.shovelStoreInactiveImages[shovel.storeImageIdx];
        bool coinsEnough = StateHolder.getCoinsCount() >= shovel.coinsPrice;
        // The button works only when the shovel is not selected, is available, and is either owned
        // or affordable. For example, 90 coins against a price of 100 disables an unowned shovel.
        button.interactable = !selected && (open || coinsEnough) && shovel.available;

        // The branches are checked in order, and the first match sets the label. Only the
        // coin-price branch shows coinsPrice instead of mainText. Only the special branch disables
        // the button beyond the rule above.
        if (!shovel.available) {
            mainText.gameObject.SetActive(true);
            mainText.text = LanguageManager.getLocalizedStringByKey("shovel.state.soon");
        } else if (selected) {
            mainText.gameObject.SetActive(true);
            mainText.text = LanguageManager.getLocalizedStringByKey("shovel.state.selected");
        } else if (StateHolder.isShovelOpen(shovel)) {
            mainText.gameObject.SetActive(true);
            mainText.text = LanguageManager.getLocalizedStringByKey("shovel.action.select");
        } else if (shovel.moneyPrice != null) {
            mainText.gameObject.SetActive(true);
            mainText.text = shovel.moneyPrice;
        } else if (shovel.special) {
            mainText.gameObject.SetActive(true);
            mainText.text = LanguageManager.getLocalizedStringByKey("shovel.state.special");
            button.interactable = false;
        } else if (shovel.coinsPrice != 0) {
            coinsPrice.SetActive(true);
            coinsPriceText.text = string.Empty + shovel.coinsPrice;

        } else if (shovel.ads) {
            mainText.gameObject.SetActive(true);
            mainText.text = LanguageManager.getLocalizedStringByKey("shovel.action.watch");
        } else {
            mainText.gameObject.SetActive(true);
            mainText.text = LanguageManager.getLocalizedStringByKey("shovel.action.select");
        }
    }
	

    public void onButtonClick() {
        if (open) {
            store.onSelectShovel(this);
        } else {
            store.onBuyShovel(this);
        }
    }

    public void setSelected(bool selected) {
        this.selected = selected;
        button.interactable = !selected;
        mainText.text = selected ? LanguageManager.getLocalizedStringByKey("shovel.state.selected") : LanguageManager.getLocalizedStringByKey("shovel.action.select");
        
    }

    public void setOpen() {
        shovelImage.sprite = store.shovelStoreImages[shovel.storeImageIdx];
        mainText.gameObject.SetActive(true);
        coinsPrice.SetActive(false);
        mainText.text = LanguageManager.getLocalizedStringByKey("shovel.action.select");
        open = true;
    }

    public void onCoinsUpdated() {
        bool coinsEnough = StateHolder.getCoinsCount() >= shovel.coinsPrice;
        // This can only narrow interactable: it turns it off when coins fall below the price, but
        // never turns it back on.
        button.interactable = button.interactable && (open || coinsEnough);
    }

    public override void initController() {
        
    }

    public override void onProductPurchased() {
        updateState();
        store.onSelectShovel(this);
    }
}
