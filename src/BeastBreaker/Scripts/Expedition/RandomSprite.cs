/*
 * On Awake, picks a random sprite, possibly none, and may flip it horizontally.
 */
using UnityEngine;
using Vo;

namespace BeastBreaker.Expedition {
	public class RandomSprite : MonoBehaviour
	{
		[SerializeField] Sprite[] sprites;
		[SerializeField] [Range(0, 1)] float flipChance = 0.5f;
		[SerializeField] [Range(0, 1)] float hideChance = 0.2f;

		void Awake()
		{
			SpriteRenderer r = GetComponent<SpriteRenderer>();
			// With hideChance 0.2, about one instance in five shows no sprite.
			r.sprite = Random.value < hideChance ? null : VoHelp.PickRandomFromArray(sprites);
			r.flipX = Random.value <= flipChance;
		}
	}
}
