using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Vo
{
    [Serializable]
    public class StampInfo
    {
        public float duration = 1f;
    }

    /// <summary>Shows short texts at points of the world for a while.</summary>
    public class VoStampManager : MonoBehaviour
    {
        /// <summary>
        /// Each stamp is paired with the Time.time at which it expires.
        /// </summary>
        readonly List<(GameObject stamp, float until)> stamps = new List<(GameObject, float)>();

        public void Stamp(string text, Color color, Vector3 worldPos, StampInfo stampInfo)
        {
            GameObject stamp = new GameObject("Stamp");
            stamp.transform.SetParent(transform, false);
            // This places the stamp at worldPos only while the manager is unrotated and unscaled.
            stamp.transform.localPosition = worldPos - transform.position;
            TMP_Text label = stamp.AddComponent<TextMeshPro>();
            label.text = text;
            label.color = color;
            // A duration of 0 or less removes the stamp on the next Update.
            stamps.Add((stamp, Time.time + stampInfo.duration));
        }

        void Update()
        {
            // Loops over a copy because entries are removed during the loop.
            foreach (var s in stamps.ToArray())
            {
                if (Time.time < s.until)
                    continue;
                Destroy(s.stamp);
                stamps.Remove(s);
            }
        }
    }
}
