/*
 * A marker for the elements of a HierarchyContainer (HierarchyContainerElement); it has no members.
 */
namespace PELVIREX
{
    public interface IHierarchyElement
    {
    }
}
