/*
 * Holds the daily task configuration read from XML: group numbers plus standard and special tasks.
 * Every loader calls postDeserialize, which builds the combined items list and the id lookup that
 * getById needs. A list built any other way has neither until postDeserialize runs.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Xml.Serialization;

[XmlRoot("DailyTaskList")]
public class DailyTaskList
{
    [XmlArray("Groups")]
    [XmlArrayItem("Group")]
    public List<int> groups;

    [XmlArray("Standard")]
    [XmlArrayItem("Task")]
    public List<DailyTask> standard;

    [XmlArray("Special")]
    [XmlArrayItem("Task")]
    public List<DailyTask> special;

    /// <summary>
    /// Not serialized; built from the standard tasks followed by the special ones.
    /// </summary>
    [XmlIgnore]
    public List<DailyTask> items;


    private Dictionary<string, DailyTask> map;



    public static string DEFAULT_CONFIG_PATH = "Config/DailyTasks";


    private void postDeserialize()
    {
        map = new Dictionary<string, DailyTask>();
        items = new List<DailyTask>();

        // Standard tasks come first in items. If a taskId repeats, the map keeps the last one, so
        // a special task overrides a standard task with the same id while items keeps both.
        foreach (var t in standard)
        {
            items.Add(t); 
            map[t.taskId] = t;
        }

        foreach (var t in special)
        {
            items.Add(t);
            map[t.taskId] = t;
        }
    }

    public DailyTask getById(string taskId)
    {
        // An unknown id makes the Dictionary indexer throw KeyNotFoundException.
        return map[taskId];
    }


    public void saveToFile(string path)
    {
        var serializer = new XmlSerializer(typeof(DailyTaskList));
        // FileMode.Create overwrites any existing file at path.
        using (var stream = new FileStream(path, FileMode.Create))
        {
            serializer.Serialize(stream, this);
        }
    }

    public static DailyTaskList loadFromFile(string path)
    {
        var serializer = new XmlSerializer(typeof(DailyTaskList));
        using (var stream = new FileStream(path, FileMode.Open))
        {
            var result = serializer.Deserialize(stream) as DailyTaskList;
            result.postDeserialize();

            return result;
        }
    }

    public static DailyTaskList loadFromText(string text)
    {
        var serializer = new XmlSerializer(typeof(DailyTaskList));
        var result = serializer.Deserialize(new StringReader(text)) as DailyTaskList;
         result.postDeserialize();
        return result;
    }

    public static DailyTaskList loadFromResource(string resourcePath)
    {
        // Resources.Load takes a path under a Resources folder, given without the file extension.
        TextAsset resouce = Resources.Load(resourcePath) as TextAsset;
        return loadFromText(resouce.text);
    }

    public static DailyTaskList loadDefault()
    {
        return loadFromResource(DEFAULT_CONFIG_PATH);
    }
}
