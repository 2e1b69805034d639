// PELVIREX.Vector2int: a pair of ints (min, max ranges).
namespace PELVIREX
{
    public struct Vector2int
    {
        public int x;
        public int y;
    }
}
