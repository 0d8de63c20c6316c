/*
 * A plain data record for one shovel as read from the shovel XML: its prices, store and image
 * data, effect names and availability flags.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

public class Shovel  {

    public string shovelId;

    public string shovelNameKey;

    public string imageName;

    public int storeImageIdx;

    public int coinsPrice;

    public string moneyPrice;

    public bool ads;

    public string iapProductId;

    /// <summary>
    /// Serialized as an fxSpriteNames element that holds one fxSprite element per name.
    /// </summary>
    [XmlArray("fxSpriteNames")]
    [XmlArrayItem("fxSprite")]
    public List<string> fxSpriteNames;

    public string fxClass;

    public bool openDefault;

    public bool selectedDefault;

    public bool available;

    public string emitterController;

    public string fxName;

    public bool usesCollider;

    public string hitFXName;

    public string overrideSound;

    public bool special;
}
