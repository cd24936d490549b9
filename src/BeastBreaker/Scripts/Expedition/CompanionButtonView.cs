/*
 * One companion button. It shows the companion's name, is disabled and struck through once the
 * companion was used, and passes the companion to onClick when pressed.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace BeastBreaker.Expedition
{
    public class CompanionButtonView : MonoBehaviour
    {
        public Action<Companion> onClick;
        
        public TMP_Text textField;
        public Button button;
        public GameObject strikethrough;
        private Companion companion;

        /// <summary>
        /// The listener is added on enable and removed on disable, so repeated enabling doesn't
        /// stack listeners.
        /// </summary>
        private void OnEnable()
        {
            button.onClick.AddListener(OnClick);
        }

        private void OnDisable()
        {
            button.onClick.RemoveListener(OnClick);
        }

        public void ShowCompanion(Companion companion)
        {
            this.companion = companion;
            textField.text = companion.displayName;
            button.interactable = !companion.wasUsed;
            strikethrough.SetActive(companion.wasUsed);
        }

        private void OnClick()
        {
            this.onClick?.Invoke(companion);
        }
    }
}
