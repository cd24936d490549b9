/*
 * Shows a Resource's amount in a text field and rewrites it on each change.
 */
using TMPro;
using UnityEngine;

namespace BeastBreaker.Resources
{
    public class ResourceView : MonoBehaviour
    {
        public TMP_Text textField;

        Resource resource;

        public void SetResource(Resource resource)
        {
            // Unsubscribing first keeps a previous resource's changes from overwriting this view.
            if (this.resource != null)
                this.resource.onChange -= OnChange;
            this.resource = resource;
            resource.onChange += OnChange;
            // Draws once now, since onChange fires only on later changes.
            OnChange(default);
        }

        void OnChange(ResourceChangeRecord record)
        {
            textField.text = resource.amount.ToString();
        }
    }
}
