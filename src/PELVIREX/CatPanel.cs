/*
 * Holds a category panel's list container and scrollbar.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PELVIREX { 
    public class CatPanel : MonoBehaviour
    {
        public Transform listPanel;

        public Scrollbar scrollbar;
    }
}
