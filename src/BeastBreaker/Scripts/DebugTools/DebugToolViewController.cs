/*
 * Builds the debug panel's tool buttons and offers two popups that answer through promises: one
 * resolves with the index of the choice clicked, the other with an integer typed and confirmed.
 * Buttons come from prefab pools, so a popup reuses the buttons of the previous one.
 */
using RSG;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace BeastBreaker.DebugTools
{
    /// <summary>The debug panel: a button per tool, and the popups that the tools ask through.</summary>
    public class DebugToolViewController : MonoBehaviour
    {
        public PrefabPool toolButtonPool;
        public GameObject choicePopup;
        public PrefabPool choiceButtonPool;
        public GameObject valuePopup;
        public TMP_InputField valueField;
        public Button confirmButton;

        public void Initialize(DebugTool[] tools)
        {
            foreach (DebugTool tool in tools)
            {
                // Each tool gets a newly spawned button whose click runs Execute. Nothing is
                // despawned here, so a second Initialize adds buttons beside the first ones.
                Button button = toolButtonPool.Spawn<Button>();
                button.GetComponent<TMP_Text>().text = tool.name;
                button.onClick.AddListener(tool.Execute);
            }
        }

        /// <summary>The index of the choice clicked.</summary>
        public IPromise<int> ShowChoicePopup(string[] choices)
        {
            Promise<int> promise = new Promise<int>();
            choicePopup.SetActive(true);
            // Despawning lets the earlier popup's buttons be reused. RemoveAllListeners below
            // clears the handler a reused button still holds, so a click resolves only the current
            // promise.
            choiceButtonPool.DespawnAll();
            for (int i = 0; i < choices.Length; i++)
            {
                // The copy gives each closure its own index; the loop variable is shared and would
                // read as choices.Length by the time of the click.
                int index = i;
                Button button = choiceButtonPool.Spawn<Button>();
                button.GetComponent<TMP_Text>().text = choices[i];
                button.onClick.RemoveAllListeners();
                // A click hides the popup and resolves with the index; with choices {"A", "B"},
                // clicking "B" yields 1.
                button.onClick.AddListener(() =>
                {
                    choicePopup.SetActive(false);
                    promise.Resolve(index);
                });
            }
            return promise;
        }

        /// <summary>The number typed and confirmed.</summary>
        public IPromise<int> ShowValuePopup()
        {
            Promise<int> promise = new Promise<int>();
            valuePopup.SetActive(true);
            valueField.text = "";
            confirmButton.onClick.RemoveAllListeners();
            confirmButton.onClick.AddListener(() =>
            {
                // Text that isn't an integer leaves the popup open and the promise pending, so
                // another value can be typed and confirmed.
                if (!int.TryParse(valueField.text, out int value))
                    return;
                valuePopup.SetActive(false);
                promise.Resolve(value);
            });
            return promise;
        }
    }
}
