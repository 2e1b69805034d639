// Stands in for the app's own interface PELVIREX.IDynamicList (missing from the first commit): a list row shown or hidden by VisibilityCtrl.
namespace PELVIREX
{
    public interface IDynamicList
    {
        void Visible();
        void Invisible();
    }
}
