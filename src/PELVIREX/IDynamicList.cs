// PELVIREX.IDynamicList: a list row shown or hidden by VisibilityCtrl.
namespace PELVIREX
{
    public interface IDynamicList
    {
        void Visible();
        void Invisible();
    }
}
