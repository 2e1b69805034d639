/*
 * A pair of ints, used for min and max ranges.
 */
namespace PELVIREX
{
    public struct Vector2int
    {
        public int x;
        public int y;
    }
}
