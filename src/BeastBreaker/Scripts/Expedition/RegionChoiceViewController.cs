/*
 * Shows a choice and returns a promise that resolves once an option that ends the choice is
 * clicked. Options that end the choice queue their callback on the reaction tree. Other options
 * run at once, and any errors are logged.
 */
using UnityEngine;
using System;
using RSG;
using BeastBreaker.Utilities;
using UnityAsync;

namespace BeastBreaker.Expedition
{
	public class RegionChoiceViewController : MonoBehaviour
	{
		public RegionChoiceView view;

		RSG.Promise choicePromise;

		// Resolving a choice from within another choice should never happen, but just in case it does..
		int choiceDepth = 0;

		void OnEnable()
		{
			view.onClickOption += OnClickOption;
		}

		void OnDisable()
		{
			view.onClickOption -= OnClickOption;
		}

		/// <summary>
		/// Each call raises choiceDepth. The panel hides only after as many ending options as
		/// calls, when the depth returns to 0.
		/// </summary>
		public RSG.IPromise ResolveChoice(RegionChoice choice)
		{
			choiceDepth++;

			gameObject.SetActive(true);
			view.ShowChoice(choice);

			choicePromise = new RSG.Promise();
			return choicePromise;
		}

		void OnClickOption(RegionChoice.Option option)
		{
			if (option.doesEndChoice)
			{
				// The callback is queued before the promise resolves, so it runs through the
				// reaction tree instead of inline.
				VoSingleton<RegionViewController>.I.reactionTree.Add(option.callback, "RegionChoice: Select Option", null);
				choicePromise.Resolve();
				choiceDepth--;
				gameObject.SetActive(choiceDepth > 0);
			}
			else
			{
				option.callback.Invoke().Catch((Exception e) => Debug.LogError(e));
			}
		}
	}
}
