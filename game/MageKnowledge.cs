/*
 * Keeps one KnowledgeLevel per knowledge type in a list, with a dictionary from type to list index
 * for lookups and a cached total experience. Every mutation goes through AddRaw or the indexer,
 * and most are followed by UpdateTotalExp so the cache stays current. Saving writes two short
 * arrays, levels and experience, ordered by UIMageLine.KnowledgeAvailable. Loading reads them back
 * in that order or, when either is stored as int arrays, generates random starting knowledge
 * instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections;

[Serializable]
public class MageKnowledge : IEnumerable<KnowledgeLevel>, ISerializable 
{
    // has-a list of KnowledgeLevel
    List<KnowledgeLevel> items;

    /// <summary>
    /// Sum of GetTotalExp over items, recomputed in full by UpdateTotalExp rather than adjusted
    /// step by step.
    /// </summary>
    [NonSerialized]
    int _totalExp;

    /// <summary>
    /// Maps each type to its index in items. AddRaw keeps the two in step, and Dictionary.Add
    /// throws on a repeated type.
    /// </summary>
    [NonSerialized]
    Dictionary<KnowledgeType, short> knowledgeDict;

    public MageKnowledge()
    {
        Setup();

    }



    /// <summary>
    /// The arrays start as zeros sized to the available types, so a missing entry loads as level 0
    /// with 0 xp. Saved arrays must be at least that long.
    /// </summary>
    public MageKnowledge(SerializationInfo info, StreamingContext context)
        : this()
    {
        KnowledgeType[] allKlist = UIMageLine.KnowledgeAvailable;
        short[] levels = new short[allKlist.Length];
        short[] exps = new short[allKlist.Length];
        bool load = true;


        SerializationEntry entry;
        SerializationInfoEnumerator infoEnumerator = info.GetEnumerator();

        while (infoEnumerator.MoveNext())
        {

            entry = infoEnumerator.Current;
            switch (entry.Name)
            {
                case "KnowledgeIndex":
                    if (entry.ObjectType == typeof(int[]))
                    {
                        load = false;
                    }
                    else
                    {
                        levels = (short[])entry.Value;
                    }
                    break;
                case "KnowledgeExp":
                    if (entry.ObjectType == typeof(int[]))
                    {
                        load = false;
                    }
                    else
                    {
                        exps = (short[])entry.Value;
                    }
                    break;
                default:
                    break;
            }

        }
        if (load)
        {
            for (int i = 0; i < allKlist.Length; i++)
            {
                AddRaw(new KnowledgeLevel(allKlist[i], levels[i], exps[i]));
            }
            UpdateTotalExp();
        }
        else
        {
            GenerateStartingKnowledge();

        }
    }

    IEnumerator<KnowledgeLevel> IEnumerable<KnowledgeLevel>.GetEnumerator()
    {
        return items.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {

        return items.GetEnumerator();
    }




    void Setup()
    {
        knowledgeDict = new Dictionary<KnowledgeType, short>();
        items = new List<KnowledgeLevel>();
    }

    public int TotalExp
    {
        get
        {
            return _totalExp;
        }
    }

    public void UpdateTotalExp()
    {
        int e = 0;
        foreach (KnowledgeLevel kl in items)
        {
            e += kl.GetTotalExp();
        }

        _totalExp = e;
    }



    /// <summary>
    /// helper function to see if an activity is learnable with a given number of knowledge items
    /// </summary>
    public bool MeetsRequirements(List<KnowledgeLevel> req, MageBehavior m)
    {
        // Each requirement must pass three checks in turn: the mage allows studying the type, the
        // type is known, and its level is at least the required one. An empty list passes.
        for (int i = 0; i < req.Count; i++)
        {
            if (!m.GetStudyOption(req[i].magicType))
            {
                return false;
            }

            if (!Contains(req[i].magicType))
            {
                return false;
            }
            if (this[req[i].magicType].level < req[i].level)
            {
                return false;
            }
        }

        return true;
    }




    /// <summary>
    /// Appends without refreshing TotalExp, so bulk loads can call UpdateTotalExp once at the end.
    /// </summary>
    public void AddRaw(KnowledgeLevel kl)
    {
        items.Add(kl);
        knowledgeDict.Add(kl.magicType, (short)(items.Count - 1));
    }

    public void Add(KnowledgeLevel kl)
    {
        AddRaw(kl);
        UpdateTotalExp();
    }

    /// <summary>
    /// An unknown type is first added at level 0, then gains one experience point. At level 0 with
    /// 0 xp that reaches the first requirement of 1, so the result is level 1 and the method
    /// returns true.
    /// </summary>
    public bool AddLevel(KnowledgeType kt)
    {
        if (!Contains(kt))
        {
            Add(new KnowledgeLevel(kt, 0));
        }

        short levelOriginal = this[kt].level;

        this[kt] = this[kt].AddExperience();

        UpdateTotalExp();
        return !(levelOriginal == this[kt].level);

    }

    public void Clear()
    {
        items.Clear();
        knowledgeDict.Clear();
        UpdateTotalExp();
    }

    public bool Contains(KnowledgeType kt)
    {
        return knowledgeDict.ContainsKey(kt);
    }

    /// <summary>
    /// Reading a missing type gives KnowledgeLevel.Unknown with level -1. Writing a missing type
    /// appends it; otherwise the existing slot is replaced in place.
    /// </summary>
    public KnowledgeLevel this[KnowledgeType kt]
    {
        get
        {
            if (Contains(kt))
            {
                return items[knowledgeDict[kt]];
            }
            else
            {
                return KnowledgeLevel.Unknown;
            }

        }
        set
        {
            if (Contains(kt))
            {
                items[knowledgeDict[kt]] = value;
                UpdateTotalExp();
            }
            else
            {
                Add(value);
            }
        }
    }

    /// <summary>
    /// Setup discards the current list and dictionary before fresh random knowledge is generated.
    /// </summary>
    public void UpdateReload()
    {
        Setup();
        GenerateStartingKnowledge();
    }

    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        KnowledgeType[] allType = UIMageLine.KnowledgeAvailable;
        short[] levels = new short[allType.Length];
        short[] exps = new short[allType.Length];
        for (int i = 0; i < allType.Length; i++)
        {
            // Types that are not present are saved as level 0 with 0 xp.
            levels[i] = knowledgeDict.ContainsKey(allType[i]) ? items[knowledgeDict[allType[i]]].level : (short)0;
            exps[i] = knowledgeDict.ContainsKey(allType[i]) ? items[knowledgeDict[allType[i]]].levelExp : (short)0;
        }
        info.AddValue("KnowledgeIndex", levels);
        info.AddValue("KnowledgeExp", exps);

    }


    public override bool Equals(object obj)
    {
        MageKnowledge mk = (MageKnowledge)obj;

        // Compares items in list order, so the same levels added in a different order are unequal.
        return items.SequenceEqual(mk.items);
    }

    public override int GetHashCode()
    {
        // The condition parses as (Count + Count) > 0, so a non-empty list hashes to its first
        // item's hash shifted left by 8, and an empty one hashes to 0.
        return items.Count + items.Count > 0 ? (items[0].GetHashCode() << 8) : 0;
    }

    public void GenerateStartingKnowledge()
    {
        foreach (KnowledgeType kt in UIMageLine.KnowledgeAvailable)
        {
            // Random.Range with int arguments excludes the upper bound, so each term is 0 or 1.
            // The level is therefore 0, 1 or 2, with 1 twice as likely. AddRaw rejects repeats, so
            // the collection must not already hold these types.
            AddRaw(new KnowledgeLevel(kt, (short)(UnityEngine.Random.Range(0, 2) + UnityEngine.Random.Range(0, 2))));
        }
        UpdateTotalExp();
    }

}
