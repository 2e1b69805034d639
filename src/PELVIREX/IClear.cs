// Stands in for the app's own interface PELVIREX.IClear (missing from the first commit): an object that frees what it made.
namespace PELVIREX
{
    public interface IClear
    {
        void Clear();
    }
}
