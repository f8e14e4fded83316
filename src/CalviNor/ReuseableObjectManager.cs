using System.Collections.Generic;
using UnityEngine;

namespace CalviNor
{
    /// <summary>
    /// Makes instances of Resources prefabs and hands out again an instance of the same path that
    /// has been deactivated, instead of making a new one.
    /// </summary>
    public static class ReuseableObjectManager
    {
        private static readonly Dictionary<string, List<GameObject>> pool = new Dictionary<string, List<GameObject>>();

        public static GameObject Instantiate(string path, Vector3 position, Quaternion rotation)
        {
            GameObject obj = GetInactive(path);
            if (obj == null)
            {
                obj = Object.Instantiate(Resources.Load<GameObject>(path), position, rotation);
                pool[path].Add(obj);
                return obj;
            }
            obj.transform.SetParent(null);
            obj.transform.position = position;
            obj.transform.rotation = rotation;
            obj.SetActive(true);
            return obj;
        }

        /// <summary>
        /// The instance sits under parent with the prefab's local position, rotation and scale.
        /// </summary>
        public static GameObject Instantiate(string path, Transform parent)
        {
            GameObject prefab = Resources.Load<GameObject>(path);
            GameObject obj = GetInactive(path);
            if (obj == null)
            {
                obj = prefab.ToInstantiate(parent);
                pool[path].Add(obj);
                return obj;
            }
            obj.transform.SetParent(parent, false);
            obj.transform.localPosition = prefab.transform.localPosition;
            obj.transform.localRotation = prefab.transform.localRotation;
            obj.transform.localScale = prefab.transform.localScale;
            obj.SetActive(true);
            return obj;
        }

        private static GameObject GetInactive(string path)
        {
            List<GameObject> objects;
            if (!pool.TryGetValue(path, out objects))
            {
                objects = new List<GameObject>();
                pool[path] = objects;
            }
            objects.RemoveAll(obj => obj == null);
            return objects.Find(obj => !obj.activeSelf);
        }
    }
}
