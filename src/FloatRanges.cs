/*
 * Keeps a list of FloatRange intervals ordered by position and folds each added interval into any
 * it overlaps. AddRange walks the list with FloatRange.Compare to find the first overlap, then
 * keeps absorbing the intervals that follow through Merge until one no longer overlaps, with
 * ForceMerge building each union. The overlapped entries are removed and the merged interval is
 * inserted where the first of them stood.
 */
using System.Collections.Generic;

public class FloatRanges
{
    List<FloatRange> ranges = new List<FloatRange>();

    /// <summary>
    /// Example with all ends included: the list holds [0,1],[2,3],[5,6] and [0.5,2.5] is added.
    /// Index 0 returns 3, giving [0,2.5]; index 1 then merges into [0,3]; index 2 returns -1, so
    /// the loop stops. Indexes 0 and 1 are removed and [0,3] is inserted at 0.
    /// </summary>
    public void AddRange(FloatRange fr)
    {
        FloatRange merged = null;
        List<int> rangesToRemoveIds = new List<int>();
        int idBeforeMerged = 0;
        for (int i = 0; i < this.ranges.Count; i++)
        {
            if (merged != null)
            {
                FloatRange widened = Merge(this.ranges[i], merged);
                if (widened == null) break;
                rangesToRemoveIds.Add(i);
                merged = widened;
            }
            else
            {
                int comp = this.ranges[i].Compare(fr);
                switch (comp)
                {
                    case -1:
                        this.ranges.Insert(i, fr);
                        return;
                    case 0:
                        idBeforeMerged = i + 1;
                        break;
                    default:
                        merged = ForceMerge(this.ranges[i], fr);
                        idBeforeMerged = i;
                        rangesToRemoveIds.Add(i);
                        fr = merged;
                        break;
                }
            }
        }
        if (merged != null)
        {
            // Removes from the highest index down so the lower indexes still to be removed stay
            // valid.
            for (int i = rangesToRemoveIds.Count - 1; i >= 0; i--) this.ranges.RemoveAt(rangesToRemoveIds[i]);
            this.ranges.Insert(idBeforeMerged, merged);
        }
        else this.ranges.Insert(idBeforeMerged, fr);
    }

    public static FloatRange Merge(FloatRange fr0, FloatRange fr1)
    {
        // A Compare result of 0 or -1 means no overlap, and null tells AddRange to stop absorbing.
        if (fr0.Compare(fr1) <= 0) return null;
        else return ForceMerge(fr0, fr1);
    }

    /// <summary>
    /// Takes the lower start and the higher end along with their inclusion flags; on a tie, the
    /// end is included when either range includes it.
    /// </summary>
    public static FloatRange ForceMerge(FloatRange fr0, FloatRange fr1)
    {
        float newStart;
        bool newStartIncluded;
        float newEnd;
        bool newEndIncluded;


        if (fr0.start < fr1.start)
        {
            newStart = fr0.start;
            newStartIncluded = fr0.startIncluded;
        }
        else
        {
            newStart = fr1.start;
            newStartIncluded = fr1.startIncluded || (fr0.start == fr1.start && fr0.startIncluded);
        }

        if (fr0.end > fr1.end)
        {
            newEnd = fr0.end;
            newEndIncluded = fr0.endIncluded;
        }
        else
        {
            newEnd = fr1.end;
            newEndIncluded = fr1.endIncluded || (fr0.end == fr1.end && fr0.endIncluded);
        }

        return new FloatRange(newStart, newStartIncluded, newEnd, newEndIncluded);
    }
}
