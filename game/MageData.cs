/*
 * Holds one mage's saved state and rebuilds it by entry name during deserialization. Activity and
 * knowledge are read either as plain values or through LevelSerializer, depending on the stored
 * type. After loading, UpdateMaxLevel derives the highest knowledge level, which in turn sets the
 * title. maxLevel itself is never saved.
 */
using System;
using System.Collections.Generic;  //list
using UnityEngine;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections;   //ienumerator

[Serializable]
public class MageData : ISerializable
{

    [SerializeField]
    public int id=-1;

    [SerializeField]
    public string name=string.Empty;

    [SerializeField]
    public MagicActivity currentActivity;

    [SerializeField]
    public MageState currentState;

    [NonSerialized]
    private short maxLevel;

    [SerializeField]
    public MageKnowledge knowledge=new MageKnowledge();

    [SerializeField]
    public Vector3 position;
    [SerializeField]
    public string title="Dolt";

    [SerializeField]
    public int studyMask = int.MaxValue;


    public MageData()
    {
    }


    public MageData(SerializationInfo info, StreamingContext context)
        : this()
    {
        SerializationEntry entry;
        SerializationInfoEnumerator infoEnumerator = info.GetEnumerator();

        while (infoEnumerator.MoveNext())
        {
            entry = infoEnumerator.Current;
            switch (entry.Name)
            {
                case "id":
                    id = (int)entry.Value;
                    break;
                case "name":
                    name = (string)entry.Value;
                    break;
                case "currentActivity":
                    // A value already typed as MagicActivity is taken directly; anything else is
                    // rebuilt by LevelSerializer from the same entry name.
                    if (entry.ObjectType == typeof(MagicActivity))
                    {
                        currentActivity = (MagicActivity)entry.Value;
                    }
                    else
                    {
                        currentActivity = LevelSerializer.DeserializeObject<MagicActivity>(info, context, entry.Name);
                    }
                    break;
                case "currentState":
                    currentState = (MageState)(int)entry.Value;
                    break;
                case "knowledge":
                    // UpdateReload rebuilds the knowledge lists and generates random starting
                    // levels, so knowledge stored in this direct form is not kept.
                    if (entry.ObjectType == typeof(MageKnowledge))
                    {
                        knowledge = (MageKnowledge)entry.Value;
                        knowledge.UpdateReload();
                    }
                    else
                    {
                        knowledge = LevelSerializer.DeserializeObject<MageKnowledge>(info, context, entry.Name);
                    }
                    break;
                // delayedActivity entries are accepted and discarded.
                case "delayedActivity":
                    break;
                case "position":
                    position = ((Vector3Serialize)entry.Value).GetVector3();
                    break;
                case "title":
                    title = (string)entry.Value;
                    break;
                case "studyMask":
                    studyMask = (int)entry.Value;
                    break;

            }

        }
        // Runs after every entry is read, so the title is derived from the loaded knowledge. If
        // all levels are 0, MaxLevel stays 0 and the stored title survives.
        UpdateMaxLevel();



    }

    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue("id", id);
        info.AddValue("name", name);
        // A null activity is not written at all, and the loader then leaves currentActivity null.
        if (currentActivity != null)
        {
            LevelSerializer.SerializeObject(info, context, currentActivity, "currentActivity");
        }

        info.AddValue("currentState", currentState);
        LevelSerializer.SerializeObject(info, context, knowledge, "knowledge");
        LevelData.SetVector3Value("position", info, position);
        info.AddValue("title", title);
        info.AddValue("studyMask", studyMask);
    }




    public void GenerateStartingKnowledgeAndUpdate()
    {
        knowledge.GenerateStartingKnowledge();
        UpdateMaxLevel();


    }


    /// <summary>
    /// Starts from the current MaxLevel and takes the maximum over the available knowledge types,
    /// so it can raise the level but never lower it. Missing types read as Unknown with level -1
    /// and never win.
    /// </summary>
    private void UpdateMaxLevel()
    {
        short newMaxLevel = MaxLevel;
        foreach (KnowledgeType kt in UIMageLine.KnowledgeAvailable)
        {
            newMaxLevel=Math.Max(knowledge[kt].level, newMaxLevel);
        }
        MaxLevel=newMaxLevel;
    }

    public short MaxLevel
    {
        get { return maxLevel; }
        // The title is regenerated only when the value actually changes.
        set
        {
            if (maxLevel != value)
            {
                maxLevel=value;
                title=GenerateTitle();
            }
        }
    }

    /// <summary>
    /// MaxLevel indexes the six titles directly, from 0 for Dolt up to 5 for Archmage.
    /// KnowledgeLevel never levels past 5 through AddExperience.
    /// </summary>
    string GenerateTitle()
    {
                string[] titles = {"Dolt","Student","Apprentice","Mage","Wizard","Archmage"};

                return titles[MaxLevel];
    }

    /// <summary>
    /// Adds one experience point to kt, raises MaxLevel if that type now exceeds it, and returns
    /// whether a level was gained.
    /// </summary>
    public bool AddExp(KnowledgeType kt)
    {
        bool ret=knowledge.AddLevel(kt);

        if (knowledge[kt].level > MaxLevel)
        {
            MaxLevel=knowledge[kt].level;
        }

        return ret;
    }


    public override bool Equals(object o)
    {
        return Equals(o as MageData);

    }

    public bool Equals(MageData md)
    {
        if (md == null)
        {
            return false;
        }

        // The null-aware comparisons for currentActivity and knowledge keep a null field from
        // throwing. Hashing uses only id, which equal objects always share.
        return (id == md.id) &&
            (name.Equals(md.name)) &&
            (currentActivity == null ? md.currentActivity == null : currentActivity.Equals(md.currentActivity)) &&
            (currentState.Equals(md.currentState)) &&
            (knowledge == null ? md.knowledge == null : knowledge.Equals(md.knowledge)) &&
            (position.Equals(md.position)) &&
                (title.Equals(md.title)) &&
                    (studyMask == md.studyMask);
    }

    public override int GetHashCode()
    {
        return id;

    }
}
