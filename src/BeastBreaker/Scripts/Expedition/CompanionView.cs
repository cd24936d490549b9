/*
 * Companion panel with two modes. ShowCompanions turns on the choice objects and fills a pooled
 * list with one button per companion, while ShowPrompt turns on the prompt objects, clears the
 * buttons and shows the selected companion's name and placement hint. Button clicks and the cancel
 * button are forwarded through onClickCompanion and onClickCancel.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace BeastBreaker.Expedition
{
    public class CompanionView : MonoBehaviour
    {
        public Action<Companion> onClickCompanion;
        public Action onClickCancel;
        
        public global::PrefabPool buttonPool;
        public GameObject[] choiceObjects;
        public GameObject[] promptObjects;
        public TMP_Text promptHeader;
        public TMP_Text promptField;
        public Button cancelButton;
        
        private void OnEnable()
        {
            cancelButton.onClick.AddListener(OnClickCancel);
        }
        
        private void OnDisable()
        {
            cancelButton.onClick.RemoveListener(OnClickCancel);
        }

        public void ShowCompanions(List<Companion> companions)
        {
            foreach (var o in choiceObjects) o.SetActive(true);
            foreach (var o in promptObjects) o.SetActive(false);
            
            // Each call rebuilds the list from the pool, so the buttons mirror the companions
            // passed in, including their used state.
            buttonPool.DespawnAll();
            foreach (Companion companion in companions)
            {
                var button = buttonPool.Spawn<CompanionButtonView>();
                button.ShowCompanion(companion);
                // Assigned rather than added, so a reused pooled button replaces any handler left
                // from its previous use.
                button.onClick = OnCompanionClick;
            }
        }

        public void ShowPrompt(Companion companion)
        {
            foreach (var o in promptObjects) o.SetActive(true);
            foreach (var o in choiceObjects) o.SetActive(false);
            
            buttonPool.DespawnAll();
            promptHeader.text = companion.displayName;
            promptField.text = companion.placementHint;
        }

        private void OnCompanionClick(Companion companion)
        {
            this.onClickCompanion?.Invoke(companion);
        }

        private void OnClickCancel()
        {
            this.onClickCancel?.Invoke();
        }
    }
}
