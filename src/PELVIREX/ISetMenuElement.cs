// Stands in for the app's own marker interface PELVIREX.ISetMenuElement (missing from the first commit); no member is called through it.
namespace PELVIREX
{
    public interface ISetMenuElement
    {
    }
}
