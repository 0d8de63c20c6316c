using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public class Properties
{

    // properties
    public Dictionary<string, string> properties = new Dictionary<string, string>();

    // <summary>
    // Load properties from resource
    // </summary>
    // <returns>
    // true if succeeded
    // </returns>
    // <param name='resourcePath'>
    // Resource path.
    // </param>
    public bool loadFromResource(string resourcePath)
    {
        TextAsset txt = Resources.Load(resourcePath) as TextAsset;
        if (txt == null)
        {
            return false;
        }
        return loadFromString(txt.text, "\n|\r|\r\n");
    }

    // <summary>
    // Loads keys and values from string
    // </summary>
    // <returns>
    // true if succeeded
    // </returns>
    // <param name='data'>
    // string
    // </param>
    // <param name='delimiter'>
    // delimiter
    // </param>
    public bool loadFromString(string data, string delimiter)
    {
        if (data == null)
        {
            return false;
        }
        string[] lines = Regex.Split(data, delimiter);
        properties.Clear();
        foreach (string line in lines)
        {
            if (line.Contains("="))
            {
                string[] parts = line.Split(new char[] { '=' }, 2);
                properties.Add(parts[0].Trim(),
                    parts.Length > 1 ? parts[1] : null);
            }
        }
        return true;
    }

    // <summary>
    // Keys collection
    // </summary>
    // <returns>
    // array of string
    // </returns>
    public string[] getKeys()
    {
        string[] keys = new string[properties.Keys.Count];
        properties.Keys.CopyTo(keys, 0);
        return keys;
    }

    // <summary>
    // Values collection
    // </summary>
    // <returns>
    // value array
    // </returns>
    public string[] getValues()
    {
        string[] values = new string[properties.Values.Count];
        properties.Values.CopyTo(values, 0);
        return values;
    }

    // <summary>
    // get property value by key
    // </summary>
    // <returns>
    // property value
    // </returns>
    // <param name='key'>
    // property key
    // </param>
    public string getProperty(string key)
    {
        if (properties.ContainsKey(key))
        {
            return properties[key];
        }
        else
        {
            return null;
        }
    }

    // <summary>
    // Check for property existence
    // </summary>
    // <returns>
    // true if property exists
    // </returns>
    // <param name='key'>
    // property key
    // </param>
    public bool hasProperty(string key)
    {
        return properties.ContainsKey(key);
    }
}
