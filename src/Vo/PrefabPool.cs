/*
 * Keeps instances of one prefab under this object. Spawn reuses a despawned instance before
 * creating a new one, and DespawnAll deactivates every active instance for later reuse.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>Instances of a prefab under this object, reused once despawned.</summary>
public class PrefabPool : MonoBehaviour
{
    public GameObject prefab;

    readonly List<GameObject> spawned = new List<GameObject>();
    readonly List<GameObject> despawned = new List<GameObject>();

    public T Spawn<T>() where T : Component
    {
        GameObject obj;
        if (despawned.Count > 0)
        {
            // The oldest despawned instance is reused first.
            obj = despawned[0];
            despawned.RemoveAt(0);
        }
        else
        {
            // Passing false keeps the prefab's local position, rotation and scale under this
            // parent.
            obj = Instantiate(prefab, transform, false);
        }
        // Moving the object to the last sibling keeps spawn order as sibling order, so a reused
        // object doesn't keep its old place among the others.
        obj.transform.SetAsLastSibling();
        obj.SetActive(true);
        spawned.Add(obj);
        // Returns null when the prefab lacks a component of type T.
        return obj.GetComponent<T>();
    }

    public void DespawnAll()
    {
        foreach (GameObject obj in spawned)
            obj.SetActive(false);
        despawned.AddRange(spawned);
        spawned.Clear();
    }
}
