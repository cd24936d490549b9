/*
 * Holds a beast's combat numbers as Resources seeded from its identity and a level, plus a list of
 * modifiers, each a buff or debuff tied to a condition type. Each Resource has int.MaxValue as its
 * max, so in practice only the floor of 0 limits it.
 */
using System.Collections.Generic;
using BeastBreaker.Beasts.Conditions;
using BeastBreaker.Data;
using BeastBreaker.Resources;

namespace BeastBreaker.Beasts
{
    public class BeastStats
    {
        public Resource strength;
        public Resource defense;
        public Resource level;
        public Resource aggro;
        public List<BeastModifier> modifiers = new List<BeastModifier>();

        public BeastStats(BeastIdentity identity, int level)
        {
            // A negative identity value starts at 0, because Resource clamps into 0..max.
            strength = new Resource(identity.strength, int.MaxValue);
            defense = new Resource(identity.defense, int.MaxValue);
            this.level = new Resource(level, int.MaxValue);
            aggro = new Resource(identity.aggro, int.MaxValue);
        }
    }

    public class BeastModifier
    {
        public enum Type { Buff, Debuff }

        public Type type;
        public BeastConditionType conditionType;
    }
}

namespace BeastBreaker.Beasts.Conditions
{
    public enum BeastConditionType { Corruption, Enemy, Glutton, Scared, Tantrum }
}
