/*
 * Debug tool that makes every cell of the current region visible by calling SetVisible(true) on
 * each one, without asking for any input.
 */
using BeastBreaker.Expedition;
using RSG;
using UnityEngine;

namespace BeastBreaker.DebugTools.Tools
{
    public class RevealMap : DebugTool
    {
        public override string name => "Reveal Map";
        public override bool isToggle => false;
        
        public RevealMap(DebugToolViewController viewController) : base(viewController)
        {
        }

        public override void Execute()
        {
            var region = VoSingleton<Expedition.RegionViewController>.I.region;
            foreach (var cell in region.allCells)
            {
                cell.SetVisible(true);
            }
        }
    }
}
