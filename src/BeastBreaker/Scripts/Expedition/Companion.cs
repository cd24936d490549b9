/*
 * Base component for a companion ability. Select stores the region controller and subscribes
 * OnClickCoords to its click event, and Deselect unsubscribes it, so region clicks reach the
 * companion only between the two calls and Select must come first. Subclasses override the click
 * and leave-cell hooks and call ShowError to report a failed action.
 */
using BeastBreaker.Data;
using RSG;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace BeastBreaker.Expedition
{
    [DisallowMultipleComponent]
    public class Companion : MonoBehaviour
    {
        [SerializeField] private CompanionData companionData;

        /// <summary>
        /// Set by Select; Deselect dereferences it, so it must not be null by then.
        /// </summary>
        protected RegionViewController rvc;

        protected Vector3 coords;
        public string displayName => companionData.displayName;
        public string placementHint => companionData.abilityDescription;
        public bool wasUsed { get; private set; }
        
        public event Action onSelect;
        public event Action onDeselect;
        public event Action onUsed;

        public virtual void Select(RegionViewController rvc)
        {
            this.rvc = rvc;
            this.rvc.onClickCoords += OnClickCoords;
            
            onSelect?.Invoke();
        }
        
        /// <summary>
        /// Call when a companion has performed its action.
        /// </summary>
        /// <param name="exhausted">If true, this companion cannot be used again this expedition.</param>
        public virtual void Deselect(bool exhausted)
        {
            if (exhausted)
            {
                wasUsed = true;
                onUsed?.Invoke();
            }
            
            rvc.onClickCoords -= OnClickCoords;
            onDeselect?.Invoke();
        }
        
        public void Reactivate()
        {
            // Only clears the flag and raises no event, so the caller has to refresh any views.
            wasUsed = false;
        }

        protected void ShowError(string message)
        {
            // Queues a message with a single OK option on the reaction tree, then deselects
            // without marking the companion used, so it can be tried again.
            var choice = new RegionChoice(message);
            choice.AddOption("OK", () => Promise.Resolved());
            VoSingleton<RegionViewController>.I.reactionTree.Add(() => VoSingleton<RegionViewController>.I.choice.ResolveChoice(choice), "Companion: Error");
            Deselect(false);
        }
        
        public virtual void OnClickCoords(Region region, Vector3 coords) {}

        public virtual void OnAvatarLeaveCell(Region region) {}
    }
}
