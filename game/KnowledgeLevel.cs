using System;
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;

[Serializable]
public struct KnowledgeLevel
{
    [NonSerialized]
    public static short[] expRequirement = new short[]{1, 5, 20, 100, 250, 1000};
    /// <summary>
    /// Running totals of expRequirement, so expReqSums[n] is the experience spent to reach level n.
    /// For example, level 2 starts at 1 + 5 = 6.
    /// </summary>
    [NonSerialized]
    static short[] expReqSums = new short[]{0,1,6,26,126,376};


    // actual structure
    public readonly KnowledgeType magicType;
    public readonly short level;
    public readonly short levelExp;
    [NonSerialized]
    public static KnowledgeLevel Unknown=new KnowledgeLevel(KnowledgeType.Aeronautic,-1,-1);

    public KnowledgeLevel(KnowledgeType kt, short l) : this(kt,l,0)
    {

    }

    public KnowledgeLevel(KnowledgeType kt, short l, short xp)
    {
        magicType = kt;
        level = l;
        levelExp = xp;
    }

    public KnowledgeLevel AddExperience()
    {
        return AddExperience(1);
    }

    /// <summary>
    /// Gains at most one level per call, and leftover experience carries over. For example, level 1
    /// with 4 xp plus 1 gives 5, which meets expRequirement[1], so the result is level 2 with 0 xp.
    /// Level 5 is the top; there the experience only adds up.
    /// </summary>
    KnowledgeLevel AddExperience(int change)
    {
        
        // increase level if xp changes and passes threshhold
       short newExp = (short)(levelExp+change);
       short newLevel = level;

       if (level < expRequirement.Length - 1 && newExp >= expRequirement[level])
       {
           newExp -= expRequirement[level];
           newLevel++;
       }

        return new KnowledgeLevel(magicType, newLevel, newExp);
    }

    public override int GetHashCode()
    {
        return GetTotalExp()%8 + (int)magicType<<3;
    }

    /// <summary>
    /// Experience over all levels. For example, level 3 with 10 xp gives 26 + 10 = 36.
    /// </summary>
    public int GetTotalExp()
    {
        return expReqSums[level] + levelExp;
    }

    public override bool Equals(object obj)
    {
        if (this.GetType() != obj.GetType())
        {
            return false;
        }

        return Equals((KnowledgeLevel)obj);
    }

    public bool Equals(KnowledgeLevel kl)
    {
        return kl.magicType.Equals(magicType) && kl.levelExp == levelExp && kl.level == level;
    }
}
