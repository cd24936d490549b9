/*
 * Fills a header and a pooled list of option buttons from a RegionChoice and forwards each click
 * through onClickOption.
 */
using UnityEngine;
using TMPro;
using System;

namespace BeastBreaker.Expedition
{
	public class RegionChoiceView : MonoBehaviour
	{
		public Action<RegionChoice.Option> onClickOption;

		public TMP_Text headerField;
		public PrefabPool optionPool;

		public void ShowChoice(RegionChoice choice)
		{
			headerField.text = choice.headerText;

			optionPool.DespawnAll();
			foreach (RegionChoice.Option option in choice.options)
			{
				RegionChoiceOptionView view = optionPool.Spawn<RegionChoiceOptionView>();
				view.ShowOption(option);
				// Assigned with = rather than +=, so a respawned pooled view keeps a single
				// handler.
				view.onClick = OnOptionClick;
			}
		}

		void OnOptionClick(RegionChoice.Option option)
		{
			onClickOption?.Invoke(option);
		}
	}
}
