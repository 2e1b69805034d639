/*
 * Registers its own panel with Settings as a custom category.
 */
using UnityEngine;

namespace PELVIREX
{
    public class CatPanelAutoinit : CatPanel
    {
        void Awake()
        {
            // Settings.self must already be assigned when this Awake runs.
            Settings.self.SetCustomCategory(gameObject);
        }
    }
}
