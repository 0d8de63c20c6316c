/*
 * Holds the shovel catalogue read from XML, along with the names of the image lists for active and
 * inactive shovels. Shovels are looked up by id through a map built on first use. The load helpers
 * read from a file, a string or a Resources text asset.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Xml.Serialization;

[XmlRoot("ShovelList")]
public class ShovelList 
{
    public string imagesListName;

    public string inactiveImagesListName;

    [XmlArray("Shovels")]
    [XmlArrayItem("Shovel")]
    public List<Shovel> items;

    private Dictionary<string, Shovel> map;

    public static string DEFAULT_CONFIG_PATH = "Config/Shovels";

    private void postDeserialize()
    {
        foreach(var t in items)
        {
        }
    }

    public Shovel getById(string shovelId)
    {
        // Built once from items. A repeated shovelId makes Add throw, an unknown id makes the
        // indexer throw KeyNotFoundException, and items added later are not found.
        if(map == null)
        {
            map = new Dictionary<string, Shovel>();
            foreach(var t in items)
            {
                map.Add(t.shovelId, t);
            }
        }

        return map[shovelId];
    }

    public void saveToFile(string path)
    {
        var serializer = new XmlSerializer(typeof(ShovelList));
        // FileMode.Create overwrites any existing file at path.
        using (var stream = new FileStream(path, FileMode.Create))
        {
            serializer.Serialize(stream, this);
        }
    }

    public static ShovelList loadFromFile(string path)
    {
        var serializer = new XmlSerializer(typeof(ShovelList));
        using (var stream = new FileStream(path, FileMode.Open))
        { 
            var result = serializer.Deserialize(stream) as ShovelList;
            result.postDeserialize();

            return result;
        }
    }

    public static ShovelList loadFromText(string text)
    {
        var serializer = new XmlSerializer(typeof(ShovelList));
        var result = serializer.Deserialize(new StringReader(text)) as ShovelList;
        result.postDeserialize();

        return result;
    }

    public static ShovelList loadFromResource(string resourcePath)
    {
        // Expects a text asset at a Resources path, given without the file extension.
        TextAsset resouce = Resources.Load(resourcePath) as TextAsset;
        return loadFromText(resouce.text);
    }

    public static ShovelList loadDefault()
    {
        return loadFromResource(DEFAULT_CONFIG_PATH);
    }
}
