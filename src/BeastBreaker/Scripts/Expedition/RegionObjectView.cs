/*
 * Holds a region object as a child at its own origin and activates it while it is shown.
 */
using UnityEngine;

namespace BeastBreaker.Expedition
{
	public class RegionObjectView : MonoBehaviour
	{
		RegionObject regionObject;

		public void SetObject(RegionObject obj)
		{
			// The old object is detached only if it is still parented here; if another view has
			// taken it, it is left alone.
			if (regionObject != null && regionObject.transform.parent == transform)
			{
				regionObject.transform.SetParent(null);
				regionObject.gameObject.SetActive(false);
			}

			regionObject = obj;
			if (regionObject != null)
			{
				regionObject.transform.SetParent(transform);
				regionObject.transform.localPosition = Vector3.zero;
				regionObject.gameObject.SetActive(true);
			}
		}
	}
}
