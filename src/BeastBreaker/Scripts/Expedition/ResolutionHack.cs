/*
 * On Awake, goes fullscreen at the last entry of Screen.resolutions and turns vSync off.
 */
using UnityEngine;

namespace BeastBreaker.Expedition
{
    public class ResolutionHack : MonoBehaviour
    {
        private void Awake()
        {
            Resolution res = Screen.resolutions[Screen.resolutions.Length - 1];
            Screen.SetResolution(res.width, res.height, true);
            QualitySettings.vSyncCount = 0;
        }
    }
}
