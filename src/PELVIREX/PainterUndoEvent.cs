/*
 * One undo step of the painter: the texture's pixels and size.
 */
using UnityEngine;

namespace PELVIREX
{
    public class PainterUndoEvent
    {
        public Color32[] colors;
        public int w;
        public int h;

        public PainterUndoEvent(Color32[] colors, int w, int h)
        {
            this.colors = colors;
            this.w = w;
            this.h = h;
        }
    }
}
