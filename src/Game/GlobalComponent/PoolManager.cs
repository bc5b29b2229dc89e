/*
 * Reuses copies of prefabs. Each prefab keys a list of its copies, and a request returns an
 * inactive copy, moved and reactivated, or makes a new one when none is free. A caller gives a
 * copy back only by deactivating it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game.GlobalComponent
{
    public class PoolManager : MonoBehaviour
    {
        public static PoolManager Instance { get; private set; }

        private readonly Dictionary<GameObject, List<GameObject>> pools = new Dictionary<GameObject, List<GameObject>>();

        private void Awake()
        {
            Instance = this;
        }

        public GameObject GetFromPool(GameObject prefab)
        {
            // The one-argument form places the copy where the prefab itself stands.
            return GetFromPool(prefab, prefab.transform.position, prefab.transform.rotation);
        }

        public T GetFromPool<T>(GameObject prefab) where T : Component
        {
            return GetFromPool(prefab).GetComponent<T>();
        }

        public GameObject GetFromPool(GameObject prefab, Vector3 position, Quaternion rotation)
        {
            if (!pools.ContainsKey(prefab)) pools[prefab] = new List<GameObject>();

            // An instance is free again once it is inactive.
            GameObject instance = pools[prefab].Find(pooled => pooled != null && !pooled.activeSelf);
            // A new copy is made only when no free one exists, and it joins the list so it can be
            // reused later. Copies destroyed elsewhere compare equal to null and are passed over.
            if (instance == null) pools[prefab].Add(instance = Instantiate(prefab, position, rotation));
            instance.transform.position = position;
            instance.transform.rotation = rotation;
            // A reused copy is activated only after it has been moved, so whatever wakes on
            // activation already stands in place.
            instance.SetActive(true);
            return instance;
        }
    }
}
