/*
 * Describes a purchasable improvement and its effects as read from XML. applyEffects runs the
 * effects in list order. Depending on parameterType, each effect writes one persistent value
 * through StateHolder or updates a daily task stat.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

public class Improvement
{
    public string improvementId;

    public string imageName;

    public string titleKey;

    public string descriptionKey;

    public string price;

    [XmlArray("Effects")]
    [XmlArrayItem("Effect")]
    public List<ImprovementEffect> effects;

    public bool oneTime;

    public string iapId;

    public int store;

    public void applyEffects()
    {
        foreach(var effect in this.effects)
        {
            effect.apply();
        }
    }
}

public class ImprovementEffect
{
    public string parameterType;

    public string parameter;

    public string value;

    public void apply()
    {
        // A parameter type matching none of these branches does nothing.
        if("bool".Equals(parameterType))
        {
            // Only the exact text true sets the flag; any other value stores false.
            StateHolder.setBoolPersistentS("net.prilenix.gnomez." + parameter, "true".Equals(value));
        }
        else if ("int".Equals(parameterType))
        {
            // A leading sign means a change to the stored value, which defaults to 0: +5 on 10
            // stores 15, because int.Parse accepts the sign. Without a sign, the number replaces
            // the stored value.
            if(value.StartsWith("+") || value.StartsWith("-"))
            {
                int newVal = StateHolder.getIntPersistentS("net.prilenix.gnomez." + parameter, 0);
                newVal += int.Parse(value);
                StateHolder.setIntPersistentS("net.prilenix.gnomez." + parameter, newVal);
            }else{
                StateHolder.setIntPersistentS("net.prilenix.gnomez." + parameter, int.Parse(value));
            }       
        } else if ("taskStat.daily".Equals(parameterType))
        {
            DailyTasksManager.incStatIfTaskAvailable(parameter, int.Parse(value));
        } else if ("taskStat.lifetime".Equals(parameterType))
        {
            StateHolder.setDailyTaskStatLifetime(parameter, int.Parse(value));
        }
    }
}
