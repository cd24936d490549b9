/*
 * Shows one choice option as a button and passes the option back through onClick.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;

namespace BeastBreaker.Expedition
{
	public class RegionChoiceOptionView : MonoBehaviour
	{
		public Action<RegionChoice.Option> onClick;

		public TMP_Text textField;
		public Button button;
		RegionChoice.Option option;

		void OnEnable()
		{
			// The listener is added on enable and removed on disable, so a pooled view never
			// stacks listeners.
			button.onClick.AddListener(OnClick);
		}

		void OnDisable()
		{
			button.onClick.RemoveListener(OnClick);
		}

		public void ShowOption(RegionChoice.Option option)
		{
			this.option = option;
			textField.text = option.displayText;
		}

		void OnClick()
		{
			onClick?.Invoke(option);
		}
	}
}
