// Stands in for the app's own struct PELVIREX.Vector2int (missing from the first commit): a pair of ints (min, max ranges).
namespace PELVIREX
{
    public struct Vector2int
    {
        public int x;
        public int y;
    }
}
