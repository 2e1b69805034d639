/*
 * A node of a HierarchyContainer: its id, its name and its children.
 */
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
