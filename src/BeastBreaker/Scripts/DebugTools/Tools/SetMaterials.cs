/*
 * Debug tool that asks for a number and sets the region's material count to it.
 */
using BeastBreaker.Data;
using RSG;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace BeastBreaker.DebugTools.Tools
{
    public class SetMaterials : DebugTool
    {
        public override string name => "Set Materials";
        public override bool isToggle => false;
        
        public SetMaterials(DebugToolViewController viewController) : base(viewController)
        {
        }

        public override void Execute()
        {
            // The SetAmount method group is bound to the current materials object when Execute
            // runs, not when the popup resolves.
            viewController.ShowValuePopup()
                .Then(VoSingleton<Expedition.RegionViewController>.I.region.stats.materials.SetAmount);
        }
    }
}
