/*
 * A row element initialized with its data.
 */
namespace PELVIREX
{
    public interface IInit
    {
        void Init(object o);
    }
}
