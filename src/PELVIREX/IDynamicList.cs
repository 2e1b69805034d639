/*
 * A list row that VisibilityCtrl shows or hides.
 */
namespace PELVIREX
{
    public interface IDynamicList
    {
        void Visible();
        void Invisible();
    }
}
