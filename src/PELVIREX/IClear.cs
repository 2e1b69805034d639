/*
 * An object that frees what it made.
 */
namespace PELVIREX
{
    public interface IClear
    {
        void Clear();
    }
}
