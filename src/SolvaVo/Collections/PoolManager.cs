// Object pool: released clones of a prefab are reused by the next spawn of that prefab.
using System.Collections.Generic;
using UnityEngine;

namespace SolvaVo.Collections
{
    /// <summary>
    /// Keeps a list of free, inactive clones per prefab; the static SpawnObject and ReleaseObject
    /// go through the single Instance.
    /// </summary>
    public class PoolManager : Singleton<PoolManager>
    {
        public Transform root;
        /// <summary>
        /// Only clones made by Spawn are here, so a released object not found here is only
        /// deactivated, never reused.
        /// </summary>
        readonly Dictionary<GameObject, GameObject> prefabOf_ = new Dictionary<GameObject, GameObject>();
        readonly Dictionary<GameObject, List<GameObject>> free_ = new Dictionary<GameObject, List<GameObject>>();

        public static GameObject SpawnObject(GameObject prefab) { return Instance.Spawn(prefab); }
        public static void ReleaseObject(GameObject clone) { Instance.Release(clone); }

        GameObject Spawn(GameObject prefab)
        {
            if (!free_.TryGetValue(prefab, out List<GameObject> free)) free_[prefab] = free = new List<GameObject>();
            // Clones destroyed while waiting compare equal to null under Unity's rules and are
            // dropped before one is picked.
            free.RemoveAll(c => c == null);
            GameObject clone;
            if (free.Count > 0)
            {
                clone = free[free.Count - 1];
                free.RemoveAt(free.Count - 1);
            }
            else
            {
                clone = Instantiate(prefab);
                if (root != null) clone.transform.parent = root;
                prefabOf_[clone] = prefab;
            }
            clone.SetActive(true);
            return clone;
        }

        void Release(GameObject clone)
        {
            clone.SetActive(false);
            // The Contains check keeps a clone released twice out of the free list's second slot,
            // so two spawns never get one object.
            if (prefabOf_.TryGetValue(clone, out GameObject prefab) && !free_[prefab].Contains(clone)) free_[prefab].Add(clone);
        }
    }
}
