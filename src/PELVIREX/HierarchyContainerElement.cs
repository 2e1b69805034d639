/*
 * Component added to a row's displayed content. It records which tree node the content shows and
 * its container, and lets the content clear or destroy the whole hierarchy.
 */
using UnityEngine;

namespace PELVIREX
{
    public class HierarchyContainerElement : MonoBehaviour, IHierarchyElement
    {
        public object initObject;
        public HierarchyContainer container;

        public void Init(object initObject, HierarchyContainer container)
        {
            this.initObject = initObject;
            this.container = container;
        }

        public HierarchyContainer GetContainer()
        {
            return container;
        }

        public void ClearHierarchy()
        {
            container.Clear();
        }
        public void DestroyHierarchy()
        {
            container.ClearAndDestroy();
        }
    }
}
