// Stands in for the app's own interface PELVIREX.IInitData (missing from the first commit): a node of a HierarchyContainer.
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
