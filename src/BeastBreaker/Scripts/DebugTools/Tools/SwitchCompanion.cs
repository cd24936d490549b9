/*
 * Debug tool that replaces one of the chosen companions. A first popup picks the slot, then every
 * CompanionData asset is loaded, a second popup picks the replacement, its tracking prefab is
 * instantiated, and the updated list is pushed back to the companion controller.
 */
using BeastBreaker.Data;
using RSG;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace BeastBreaker.DebugTools.Tools
{
    public class SwitchCompanion : DebugTool
    {
        public override string name => "Switch Companion";
        public override bool isToggle => false;
        
        public SwitchCompanion(DebugToolViewController viewController) : base(viewController)
        {
        }

        public override void Execute()
        {
            // choice is an index into chosenCompanions, because the names are listed in that
            // order.
            string[] choices = VoSingleton<Expedition.RegionViewController>.I.chosenCompanions.Select(x => x.displayName).ToArray();
            viewController.ShowChoicePopup(choices).Then(OnCompanionChosen);
        }

        private async void OnCompanionChosen(int choice)
        {
            // Loads every asset under the "CompanionData" key; the second popup's index refers to
            // this list's order.
            var companions = await Addressables.LoadAssetsAsync<CompanionData>("CompanionData", null).Task;
            
            string[] choices = companions.Select(x => x.displayName).ToArray();
            viewController.ShowChoicePopup(choices).Then(
                async newChoice =>
                {
                    GameObject companion = await companions[newChoice].trackingPrefab.InstantiateAsync().Task;
                    VoSingleton<Expedition.RegionViewController>.I.chosenCompanions[choice] = companion.GetComponent<Expedition.Companion>();
                    VoSingleton<Expedition.RegionViewController>.I.companions.SetCompanions(VoSingleton<Expedition.RegionViewController>.I.chosenCompanions);
                }
            );
        }
    }
}
