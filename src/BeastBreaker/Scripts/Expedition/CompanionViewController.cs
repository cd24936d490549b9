/*
 * Tracks which companions the player can use in a region and which have been used since the avatar
 * last left a cell. Clicking a companion in the view makes it selected, subscribes to its deselect
 * event, records it as active, and hands control to the companion and then to the region's
 * reaction tree. When the companion is deselected, it stays active only if it was used. When the
 * avatar leaves a cell, every active companion is notified and the active list starts over.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BeastBreaker.Expedition
{
	public class CompanionViewController : MonoBehaviour
	{
		public CompanionView view;
		public RegionViewController region;

		public List<Companion> companions { get; private set; }
		public Companion selectedCompanion { get; private set; }

		List<Companion> activeCompanions;

		void OnEnable()
		{
			region.onAvatarLeaveCell += OnAvatarLeaveCell;
			view.onClickCompanion += OnClickCompanion;
			view.onClickCancel += OnClickCancel;
		}

		void OnDisable()
		{
			region.onAvatarLeaveCell -= OnAvatarLeaveCell;
			view.onClickCompanion -= OnClickCompanion;
			view.onClickCancel -= OnClickCancel;
		}

		/// <summary>
		/// Copies the given list, so later changes to the caller's list do not reach the view. Also
		/// clears the active set, which OnAvatarLeaveCell and the click handler rely on.
		/// </summary>
		public void SetCompanions(List<Companion> companions)
		{
			this.companions = new List<Companion>();
			foreach (Companion c in companions)
				this.companions.Add(c);
			view.ShowCompanions(this.companions);
			activeCompanions = new List<Companion>();
		}

		void OnClickCompanion(Companion companion)
		{
			selectedCompanion = companion;
			selectedCompanion.onDeselect += OnDeselectActiveCompanion;
			activeCompanions.Add(selectedCompanion);
			view.ShowPrompt(companion);
			// Select runs before ResolveReactionTree so that anything the companion queues is
			// resolved in the same pass.
			companion.Select(region);
			region.ResolveReactionTree();
		}

		void OnDeselectActiveCompanion()
		{
			selectedCompanion.onDeselect -= OnDeselectActiveCompanion;
			// A used companion stays in activeCompanions so it still receives OnAvatarLeaveCell.
			if (!selectedCompanion.wasUsed)
				activeCompanions.Remove(selectedCompanion);
			view.ShowCompanions(companions);
		}

		void OnClickCancel()
		{
			selectedCompanion.Deselect(false);
		}

		void OnAvatarLeaveCell()
		{
			foreach (Companion c in activeCompanions)
				c.OnAvatarLeaveCell(region.region);
			activeCompanions = new List<Companion>();
		}
	}
}
