/*
 * Shows region stats: materials and turns through resource views, plus equipment, essence and
 * three consumable slots. The text fields are rebuilt whenever the stats raise onUpdateItems.
 */
using System.Linq;
using UnityEngine;
using TMPro;
using BeastBreaker;
using BeastBreaker.Data;

namespace BeastBreaker.Expedition {
	public class RegionStatsView : MonoBehaviour
	{
		public Resources.ResourceView materialView;
		public Resources.ResourceView turnsView;
		public TMP_Text equipmentField;
		public TMP_Text essenceField;
		public TMP_Text item1Field;
		public TMP_Text item2Field;
		public TMP_Text item3Field;

		Region region;

		public void SetRegion(Region region)
		{
			if (this.region != null)
				this.region.stats.onUpdateItems -= UpdateItems;
			this.region = region;
			region.stats.onUpdateItems += UpdateItems;

			materialView.SetResource(region.stats.materials);
			turnsView.SetResource(region.stats.turns);
			UpdateItems();
		}

		void UpdateItems()
		{
			// Example: essence 3 with essenceStrength 2 shows "Essence: 3+".
			string plus = region.stats.essenceStrength > 1 ? "+" : "";

			// Needs at least one equipped entry for the selected weapon, because First is called
			// on the result.
			var equipped = GlobalGameData.I.avatarData.equipment.GetEquipped(GlobalGameData.I.avatarData.equipment.selectedWeapon);
			equipmentField.text = $"{equipped.First().displayName}";
			essenceField.text = $"Essence: {region.stats.essence}{plus}";
			// Expects consumables to hold at least three slots; an empty slot is null and shows
			// "None".
			item1Field.text = "Item 1: " + GetConsumableName(region.stats.consumables[0]);
			item2Field.text = "Item 2: " + GetConsumableName(region.stats.consumables[1]);
			item3Field.text = "Item 3: " + GetConsumableName(region.stats.consumables[2]);
		}

		string GetConsumableName(ConsumableData consumableData)
		{
			if (consumableData == null)
				return "None";
			return $"{consumableData.displayName} ({consumableData.uses})";
		}
	}
}
