// Stands in for the app's own interface PELVIREX.IInit (missing from the first commit): a row element initialized with its data.
namespace PELVIREX
{
    public interface IInit
    {
        void Init(object o);
    }
}
