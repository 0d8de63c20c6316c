/*
 * Holds gameplay tuning read from XML as a list of points keyed by depth, together with timer mode
 * constants and helpers to save and load the list. Loading applies no extra processing after
 * deserialization.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Xml.Serialization;

[XmlRoot("Gameplay")]
public class Gameplay
{
    public static string DEFAULT_CONFIG_PATH = "Config/Gameplay";

    public const int TIMER_MODE_NONE = 0;
    public const int TIMER_MODE_LIGHT = 1;
    public const int TIMER_MODE_TEMP = 2;

    [XmlArray("Points")]
    [XmlArrayItem("Point")]
    public List<GameplayPoint> points;

    /// <summary>
    /// Scans points in stored order and returns the point just before the first one deeper than
    /// depth, so points must be sorted by ascending depth. Example: depths 0, 100 and 250 with
    /// depth 120 return the point at 100. Depth 300 finds no deeper point and returns null.
    /// </summary>
    public GameplayPoint getPoint(int depth)
    {
        int idx = 0;
        foreach (var p in points)
        {
            if (p.depth > depth)
            {
                return points[idx - 1];
            }
            idx++;
        }

        return null;
    }

    public void saveToFile(string path)
    {
        var serializer = new XmlSerializer(typeof(Gameplay));
        using (var stream = new FileStream(path, FileMode.Create))
        {
            serializer.Serialize(stream, this);
        }
    }

    public static Gameplay loadFromFile(string path)
    {
        var serializer = new XmlSerializer(typeof(Gameplay));
        using (var stream = new FileStream(path, FileMode.Open))
        {
            var result = serializer.Deserialize(stream) as Gameplay;

            return result;
        }
    }

    public static Gameplay loadFromText(string text)
    {
        var serializer = new XmlSerializer(typeof(Gameplay));
        // A string that doesn't deserialize to a Gameplay makes the as cast return null.
        var result = serializer.Deserialize(new StringReader(text)) as Gameplay;
        return result;
    }

    public static Gameplay loadFromResource(string resourcePath)
    {
        TextAsset resouce = Resources.Load(resourcePath) as TextAsset;
        return loadFromText(resouce.text);
    }

    public static Gameplay loadDefault()
    {
        return loadFromResource(DEFAULT_CONFIG_PATH);
    }
}
