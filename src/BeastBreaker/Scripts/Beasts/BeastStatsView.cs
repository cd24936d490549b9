/*
 * Shows a beast's name, four stats, element and trait slots, each masked as "???" until revealed.
 * SetBeastStats stores the stats and element, resets every reveal, and subscribes to each stat's
 * changes so the text follows later changes. Each Reveal method sets its flag and redraws.
 * UpdateDisplay rewrites every field from the current flags each time.
 */
using System.Collections.Generic;
using BeastBreaker.Resources;
using TMPro;
using UnityEngine;

namespace BeastBreaker.Beasts
{
    /// <summary>The beast's name, stats, element and modifiers; what is not revealed yet shows as unknown.</summary>
    public class BeastStatsView : MonoBehaviour
    {
        const string Unknown = "???";

        public TMP_Text nameField;
        public TMP_Text statsField;
        public TMP_Text elementField;
        public TMP_Text[] modifierFields;

        BeastStats stats;
        string element;
        bool statsRevealed;
        bool elementRevealed;
        readonly HashSet<int> revealedModifiers = new HashSet<int>();

        public void SetBeastStats(string beastName, BeastStats stats, string element)
        {
            this.stats = stats;
            this.element = element;
            statsRevealed = elementRevealed = false;
            revealedModifiers.Clear();
            nameField.text = beastName;
            foreach (Resource stat in new[] { stats.strength, stats.defense, stats.level, stats.aggro })
                stat.onChange += _ => UpdateDisplay();
            UpdateDisplay();
        }

        public void RevealStats()
        {
            statsRevealed = true;
            UpdateDisplay();
        }

        public void RevealElement()
        {
            elementRevealed = true;
            UpdateDisplay();
        }

        public void RevealModifier(int index)
        {
            revealedModifiers.Add(index);
            UpdateDisplay();
        }

        void UpdateDisplay()
        {
            string Stat(Resource stat) => statsRevealed ? stat.amount.ToString() : Unknown;
            statsField.text = $"Strength {Stat(stats.strength)} | Defense {Stat(stats.defense)} | Level {Stat(stats.level)} | Rampage {Stat(stats.aggro)}";
            elementField.text = "Element: " + (elementRevealed ? element : Unknown);
            for (int i = 0; i < modifierFields.Length; i++)
            {
                // Trait fields beyond the modifier count get null, so revealing such an index
                // still shows "???".
                BeastModifier modifier = i < stats.modifiers.Count ? stats.modifiers[i] : null;
                // A null modifier falls to "Weakness", but that text shows only when a modifier
                // exists.
                string kind = modifier?.type == BeastModifier.Type.Buff ? "Strength" : "Weakness";
                // Index 0 revealed with a Debuff of Scared reads "Trait 1: Weakness (Scared)".
                modifierFields[i].text = $"Trait {i + 1}: " + (modifier != null && revealedModifiers.Contains(i) ? $"{kind} ({modifier.conditionType})" : Unknown);
            }
        }
    }
}
