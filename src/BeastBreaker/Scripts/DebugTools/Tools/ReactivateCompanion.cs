/*
 * Debug tool that lets the tester pick a companion by name and clear its used flag, then redraws
 * the companion buttons so that companion can be clicked again.
 */
using BeastBreaker.Data;
using RSG;
using System.Linq;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace BeastBreaker.DebugTools.Tools
{
    public class ReactivateCompanion : DebugTool
    {
        public override string name => "Reactivate Companion";
        public override bool isToggle => false;
        
        public ReactivateCompanion(DebugToolViewController viewController) : base(viewController)
        {
        }

        public override void Execute()
        {
            var companionViewController = VoSingleton<Expedition.RegionViewController>.I.companions;
            
            string[] choices = companionViewController.companions.Select(x => x.displayName).ToArray();
            // The popup resolves with the chosen index, which matches the companions list because
            // the choices were built from it in the same order.
            viewController.ShowChoicePopup(choices).Then(
                choice =>
                {
                    companionViewController.companions[choice].Reactivate();
                    companionViewController.view.ShowCompanions(companionViewController.companions);
                }
            );
        }
    }
}
