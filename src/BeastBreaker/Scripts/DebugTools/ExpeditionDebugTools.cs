/*
 * Toggles an in-game debug panel with the backquote key. The first press instantiates the panel
 * prefab as a child of this object and gives it the four expedition tools, and the next press
 * destroys the panel.
 */
using BeastBreaker.DebugTools.Tools;
using UnityEngine;

namespace BeastBreaker.DebugTools
{
    public class ExpeditionDebugTools : MonoBehaviour
    {
        [SerializeField] private DebugToolViewController viewControllerPrefab;
        
        private DebugToolViewController viewController;

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.BackQuote))
            {
                // Unity's overloaded null check also treats a panel destroyed elsewhere as absent,
                // so the key then builds a fresh one.
                if (viewController == null)
                {
                    viewController = Instantiate(viewControllerPrefab, transform, false);
                    viewController.Initialize(new DebugTool[]
                    {
                        new SetMaterials(viewController),
                        new RevealMap(viewController),
                        new SwitchCompanion(viewController),
                        new ReactivateCompanion(viewController)
                    });
                }
                else
                {
                    Destroy(viewController.gameObject);
                    viewController = null;
                }
            }
        }
    }
}
