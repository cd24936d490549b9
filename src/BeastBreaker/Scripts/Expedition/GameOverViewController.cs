/*
 * Hides a game-over panel on Awake through its CanvasGroup and reveals it with Show. Its button
 * moves to the home base scene and carries the current expedition data along.
 */
using UnityEngine;
using UnityEngine.UI;
using BeastBreaker;

namespace BeastBreaker.Expedition {
	[RequireComponent(typeof(CanvasGroup))]
	public class GameOverViewController : MonoBehaviour
	{
		[SerializeField] Button returnHomeButton;
		CanvasGroup canvasGroup;

		void Awake()
		{
			canvasGroup = GetComponent<CanvasGroup>();
			canvasGroup.alpha = 0;
			// Turning off blocksRaycasts stops the hidden panel from catching clicks, because
			// alpha 0 alone does not.
			canvasGroup.blocksRaycasts = false;

			returnHomeButton.onClick.AddListener(OnReturnHomeClicked);
		}

		public void Show()
		{
			canvasGroup.alpha = 1;
			canvasGroup.blocksRaycasts = true;
		}

		void OnReturnHomeClicked()
		{
			SceneTransitioner.I.TransitionToScene(SceneTransitioner.SceneID.HomeBase, new object[] {
				VoSingleton<RegionViewController>.I.expeditionData,
			});
		}
	}
}
