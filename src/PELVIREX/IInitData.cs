// PELVIREX.IInitData: a node of a HierarchyContainer.
using System.Collections.Generic;

namespace PELVIREX
{
    public interface IInitData
    {
        List<object> GetChildrenInits(bool onlyVisible);
        int GetID();
        string GetName();
    }
}
