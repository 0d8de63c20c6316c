/*
 * Holds the improvements read from XML and looks them up by improvement id or by store purchase
 * id. Each lookup table is built from items on its first call, so items added afterwards aren't
 * found.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Xml.Serialization;

[XmlRoot("ImprovementList")]
public class ImprovementList
{
    [XmlArray("Improvements")]
    [XmlArrayItem("Improvement")]
    public List<Improvement> items;

    private Dictionary<string, Improvement> map;

    private Dictionary<string, Improvement> iapMap;

    public static string DEFAULT_CONFIG_PATH = "Config/Improvements";

    private void postDeserialize()
    {
        foreach (var t in items)
        { 
        }
    }

    public Improvement getById(string improvementId)
    {
        // Dictionary.Add throws on a repeated improvementId, so ids must be unique. An unknown id
        // makes the indexer throw KeyNotFoundException.
        if(map == null)
        {
            map = new Dictionary<string, Improvement>();
            foreach(var t in items)
            {
                map.Add(t.improvementId, t);
            }
        } 

        return map[improvementId];
    }

    public Improvement getByIAPId(string iapId)
    {
        // Built separately from the id map. Every item is added by iapId, so those values must
        // also be distinct across all items.
        if (iapMap == null)
        {
            iapMap = new Dictionary<string, Improvement>();
            foreach (var t in items)
            {
                iapMap.Add(t.iapId, t);
            }
        }

        return iapMap[iapId];
    }

    public void saveToFile(string path)
    {
        var serializer = new XmlSerializer(typeof(ImprovementList));
        // FileMode.Create overwrites any existing file at path.
        using (var stream = new FileStream(path, FileMode.Create))
        {
            serializer.Serialize(stream, this);
        }
    }

    public static ImprovementList loadFromFile(string path)
    {
        var serializer = new XmlSerializer(typeof(ImprovementList));
        using (var stream = new FileStream(path, FileMode.Open))
        {
            var result = serializer.Deserialize(stream) as ImprovementList;
            result.postDeserialize();

            return result;
        }
    }

    public static ImprovementList loadFromText(string text)
    {
        var serializer = new XmlSerializer(typeof(ImprovementList));
        var result = serializer.Deserialize(new StringReader(text)) as ImprovementList;
        result.postDeserialize();

        return result;
    }

    public static ImprovementList loadFromResource(string resourcePath)
    {
        // Expects a text asset at a Resources path, given without the file extension.
        TextAsset resouce = Resources.Load(resourcePath) as TextAsset;
        return loadFromText(resouce.text);
    }

    public static ImprovementList loadDefault()
    {
        return loadFromResource(DEFAULT_CONFIG_PATH);
    }
}
