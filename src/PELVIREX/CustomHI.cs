/*
 * Tree node for HierarchyContainer when it is not in JSON mode. Each instance takes the next value
 * of a shared static counter as its id. It carries a payload, an optional row prefab and optional
 * children.
 */
using System.Collections.Generic;

using UnityEngine;

namespace PELVIREX
{
    public class CustomHI : IInitData
    {
        public static int counter = 0;
        public object data;
        public int id;
        public string name;
        public List<object> Children;
        public GameObject customPrefab;

        public CustomHI(object data, GameObject customPrefab = null, List<object> Children = null, string name = null)
        {
            this.id = counter++;
            this.data = data;
            this.Children = Children;
            this.name = name;
            this.customPrefab = customPrefab;
        }

        /// <summary>
        /// Ignores onlyVisible. Returns the stored Children list itself, not a copy, or a new empty
        /// list when none was given.
        /// </summary>
        public List<object> GetChildrenInits(bool onlyVisible)
        {
            if (this.Children != null)
            {
                return this.Children;
            }
            else return new List<object>();
        }

        public int GetID()
        {
            return id;
        }

        /// <summary>
        /// An unnamed node shows its id as text, e.g. "7" for id 7.
        /// </summary>
        public string GetName()
        {
            if (string.IsNullOrEmpty(name))
            {
                return id.ToString();
            }

            return name;
        }
    }
}
