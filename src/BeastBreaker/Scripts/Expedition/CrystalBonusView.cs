/*
 * Lists a region's beast buffs as numbered lines of pooled text and rebuilds the whole list
 * whenever the region's stats raise onUpdateBuffs. Undiscovered buffs show as "???". Activated
 * buffs are drawn in yellow with a trailing asterisk.
 */
using UnityEngine;
using TMPro;

namespace BeastBreaker.Expedition {
	public class CrystalBonusView : MonoBehaviour
	{
		public PrefabPool textPool;

		Region region;

		/// <summary>
		/// Unsubscribes from the previous region before subscribing to the new one, so only one
		/// region's buff updates redraw this view. It then draws at once instead of waiting for the
		/// first event.
		/// </summary>
		public void SetRegion(Region region)
		{
			if (this.region != null)
			{
				this.region.stats.onUpdateBuffs -= UpdateDisplay;
				this.region = null;
			}

			this.region = region;
			this.region.stats.onUpdateBuffs += UpdateDisplay;
			UpdateDisplay();
		}

		void UpdateDisplay()
		{
			// All text is despawned first, so the pool ends up holding exactly one line per buff.
			textPool.DespawnAll();
			for (int i=0; i < region.stats.beastBuffs.Length; i++)
			{
				RegionStats.BeastBuff buff = region.stats.beastBuffs[i];
				TMP_Text text = textPool.Spawn<TMP_Text>();

				string name = "???";
				// A discovered buff whose type has no case here still shows "???".
				if (buff.wasDiscovered)
				{
					switch (buff.type)
					{
						case RegionStats.BeastBuffType.Destroyed:
							name = "Destroyed!";
							break;
						case RegionStats.BeastBuffType.Speed:
							name = "Increased Speed";
							break;
						case RegionStats.BeastBuffType.Strength:
							name = "Increased Strength";
							break;
						case RegionStats.BeastBuffType.Defense:
							name = "Increased Defense";
							break;
						case RegionStats.BeastBuffType.Rampage:
							name = "Lowered Rampage";
							break;
						case RegionStats.BeastBuffType.Level:
							name = "Increased Level";
							break;
						case RegionStats.BeastBuffType.AttackBoost:
							name = "Increased Attack";
							break;
						case RegionStats.BeastBuffType.HealthBoost:
							name = "Increased Health";
							break;
						case RegionStats.BeastBuffType.ArmorBreak:
							name = "Armor Break";
							break;
						case RegionStats.BeastBuffType.Weaken:
							name = "Weaken";
							break;
						case RegionStats.BeastBuffType.EnergyDrain:
							name = "Energy Drain";
							break;
					}
				}

				string colorString = buff.wasActivated ? "yellow" : "white";
				string activatedCheck = buff.wasActivated ? "*" : "";
				// Example: the second buff, discovered as Speed and activated, gives
				// "<color=yellow>2: Increased Speed*</color>".
				text.text = string.Format("<color={0}>{1}: {2}{3}</color>", colorString, (i+1).ToString(), name, activatedCheck);
			}
		}
	}

}
