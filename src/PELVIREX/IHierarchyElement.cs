// marker interface PELVIREX.IHierarchyElement; no member is called through it.
namespace PELVIREX
{
    public interface IHierarchyElement
    {
    }
}
