/*
 * Test entry point that starts an expedition without the scene before it. A button resets global
 * game data, adds the serialized companions and equipment, builds ExpeditionData for the chosen
 * beast and level, and passes it straight to the RegionViewController. If real scene data arrives,
 * the component removes itself.
 */
using System.Collections.Generic;
using BeastBreaker.Data;
using BeastBreaker.Data.Equipment;
using UnityEngine;

namespace BeastBreaker.Expedition
{
    public class TestSetup : MonoBehaviour, ISceneDataReceiver
    {
        [SerializeField] private int beastLevel = 1;

        [SerializeField] private RegionViewController regionViewController;

        [SerializeField] private CompanionData[] companions;
        [SerializeField] private Data.Equipment.Equipment[] equipment;
        [SerializeField] private BeastIdentity beastIdentity;

        private void OnGUI()
        {
            // The button is 300 × 150 pixels, centred horizontally, with its top edge 200 pixels
            // above the bottom of the screen.
            if (GUI.Button(new Rect(Screen.width / 2 - 150, Screen.height - 200, 300, 150), "Test Setup"))
            {
                Execute();
            }
        }

        private void Execute()
        {
            // Reset comes first, so the companions and equipment are added to fresh avatar data
            // before Generate reads selectedCompanions.
            GlobalGameData.I.NewGame();
            GlobalGameData.I.avatarData.selectedCompanions.AddRange(companions);
            foreach(var equip in equipment)
            {
                GlobalGameData.I.avatarData.equipment.Equip(equip);
            }
            
            ExpeditionData expeditionData = new ExpeditionData()
            {
                beast = new BeastData(beastIdentity, beastLevel),
            };

            SceneData sceneData = new SceneData(expeditionData);
            regionViewController.OnReceivedData(sceneData);

            // Destroying only this component stops OnGUI, so the button cannot start a second
            // generation.
            Destroy(this);
        }

        /// <summary>
        /// Real scene data means the test setup is not needed, so it removes itself.
        /// </summary>
        public void OnReceivedData(SceneData data) => Destroy(this);
    }
}
