/*
 * Describes a prompt: a header plus options. Each option has text, a callback that returns a
 * promise, and a flag that says whether picking it closes the choice.
 */
using System;
using System.Collections.Generic;

namespace BeastBreaker.Expedition
{
	public class RegionChoice
	{
		public class Option
		{
			public string displayText;
			public Func<RSG.IPromise> callback;
			public bool doesEndChoice;
		}

		public string headerText;
		public List<Option> options = new List<Option>();

		public RegionChoice(string headerText)
		{
			this.headerText = headerText;
		}

		/// <summary>
		/// doesEndChoice defaults to true, so options close the choice unless told otherwise.
		/// </summary>
		public void AddOption(string displayText, Func<RSG.IPromise> callback, bool doesEndChoice = true)
		{
			Option option = new Option();
			option.displayText = displayText;
			option.callback = callback;
			option.doesEndChoice = doesEndChoice;
			options.Add(option);
		}
	}
}
