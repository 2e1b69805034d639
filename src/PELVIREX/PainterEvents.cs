/*
 * Keeps undo/redo history for the painter as full pixel snapshots of one texture, together with
 * each snapshot's size, with id pointing at the snapshot currently shown. Set stores the base
 * snapshot, AddEvent appends one after each edit and drops any redo branch, and Undo/Redo move id
 * and write that snapshot back into the texture. The undo and redo flags are mirrored onto
 * Painter.self's prev and next buttons, so the UI always follows the history state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace PELVIREX
{
    public class PainterEvents
    {
        List<PainterUndoEvent> list = new List<PainterUndoEvent>();
        public Texture2D tex;
        int id;

        bool redoMoves;
        bool undoMoves;

        bool historyTrimmed;
        Painter painter;

        public bool AreThereAnyMoves()
        {
            // historyTrimmed stays true once old snapshots have been dropped, so edits are still
            // reported even after undoing back to the earliest snapshot kept.
            return historyTrimmed || undoMoves;
        }
        public void Set(Texture2D texture,Painter painter)
        {
            this.painter = painter;
            tex = texture;
            AddNewEvent();
            
            UndoMovesEnabled(false);
        }
        public void AddEvent()
        {
            AddNewEvent();
            UndoMovesEnabled(id > 0);
        }
        /// <summary>
        /// Trimming runs before the add, so the list holds at most 51 snapshots. With 51 stored,
        /// the oldest is removed, leaving 50, and the new one brings it back to 51.
        /// </summary>
        void AddNewEvent()
        {
            RemoveRedos();
            list.Add(new PainterUndoEvent(tex.GetPixels32(), tex.width, tex.height));
            id = list.Count - 1;
        }

        public void RemoveRedos()
        {
                // Discards snapshots after the current one. For example, with id 2 and 5 entries,
                // RemoveRange(3, 2) leaves 3 entries.
                if (id < list.Count - 1)
                {
                    list.RemoveRange(id + 1, list.Count - 1 - id);
                }
                // Only one entry is removed per call.
                if (list.Count > 50)
                {
                    list.RemoveAt(0);
                    historyTrimmed = true;
                }
            RedoMovesEnabled(false);
        }

        public void Undo()
        {
            if(undoMoves == true)
            {
                // undoMoves is cleared when id reaches 0, which keeps id - 1 from going below 0.
                PainterUndoEvent e = list[id - 1];
                RedoMovesEnabled(true);
                id--;
                if (id == 0)
                {
                    UndoMovesEnabled(false);
                }
                UseEvent(e);
            }
        }

         void UseEvent(PainterUndoEvent undoevent)
        {
            bool adjust = false;
            // Snapshots can differ in size from the current texture. The texture is resized to the
            // snapshot, and painter.Adjust runs only after the new pixels have been applied.
            if (tex.width != undoevent.w || tex.height != undoevent.h)
            {
                tex.Resize(undoevent.w, undoevent.h);
                adjust = true;
            }
            tex.SetPixels32(undoevent.colors);
            tex.Apply();

            if(adjust)
            {
                painter.Adjust();
            }
        }

        /// <summary>
        /// Restores the texture to the colors of the current undo step.
        /// </summary>
        public void ResetCurrent()
        {
            tex.SetPixels32(list[id].colors);
            tex.Apply();
        }

        public void Redo()
        {
            if (redoMoves == true)
            {
                PainterUndoEvent e = list[id + 1];
                UndoMovesEnabled(true);
                id++;
                // Once id reaches the last index, redo is disabled, which keeps id + 1 within the
                // list.
                if (id > list.Count - 2)
                {
                    RedoMovesEnabled(false);
                }
                UseEvent(e);
            }
        }

        /// <summary>
        /// After Clear the list is empty, so Set must run again to store a base snapshot before
        /// Undo, Redo or ResetCurrent can index it.
        /// </summary>
        public void Clear()
        {
            list.Clear();
            id = 0;
            UndoMovesEnabled(false);
            RedoMovesEnabled(false);
        }

        void RedoMovesEnabled(bool enabled)
        {
            redoMoves = enabled;
            Painter.self.next.interactable = enabled;
        }

        void UndoMovesEnabled(bool enabled)
        {
            undoMoves = enabled;
            Painter.self.prev.interactable = enabled;
        }
    }
}
