/*
 * Objects kept by category and cleared together: ClearCategory calls Clear() on each IClear not yet
 * destroyed, then empties the category.
 */
using System.Collections.Generic;

namespace PELVIREX
{
    public class Garbage
    {
        static Garbage instance;
        public static Garbage Instance
        {
            get
            {
                // The instance is made on first access, so every caller shares one dictionary of
                // categories.
                if (instance == null)
                    instance = new Garbage();
                return instance;
            }
        }

        Dictionary<string, List<object>> trash = new Dictionary<string, List<object>>();

        public void AddTrash(string category, object trash)
        {
            // The first item of a category creates its list; the same object added twice is kept
            // twice and gets Clear() twice.
            if (!this.trash.ContainsKey(category))
                this.trash.Add(category, new List<object>());
            this.trash[category].Add(trash);
        }

        public void ClearCategory(string category)
        {
            List<object> list;
            if (!trash.TryGetValue(category, out list))
                return;
            // The category is removed before the loop, so items that a Clear() call adds to it go
            // into a new list and leave the one being iterated unchanged.
            trash.Remove(category);
            foreach (object o in list)
            {
                UnityEngine.Object uo = o as UnityEngine.Object;
                // A destroyed Unity object is still a non-null reference but equals null through
                // Unity's overloaded ==, so it is skipped; non-Unity objects give a null uo and go
                // on.
                if (!ReferenceEquals(uo, null) && uo == null)
                    continue;
                IClear c = o as IClear;
                if (c != null)
                    c.Clear();
            }
        }
    }
}
