/// <summary>
/// Describes an interval of floats whose ends can each be open or closed, and tests how another
/// interval or a single value relates to it.
/// </summary>
public class FloatRange
{

    public float start, end;

    public bool startIncluded, endIncluded;


    public FloatRange(float start, bool startIncluded, float end, bool endIncluded)
    {
        this.start = start;
        this.startIncluded = startIncluded;
        this.end = end;
        this.endIncluded = endIncluded;
    }

    // -1 - ends before this range
    // 1 - identical
    // 2 - lies inside this range
    // 3 - start inside this range
    // 4 - end inside this range
    // 5 - encloses this range
    // 0 - otherwise
    public int Compare(FloatRange fr)
    {
        if (this.start == fr.start && this.startIncluded == fr.startIncluded && this.end == fr.end && this.endIncluded == fr.endIncluded) return 1;

        // An endpoint equal to a bound counts as inside only when both that endpoint and the bound
        // are included, so [1,2] and (2,3] do not touch.
        bool startInside = (fr.start > this.start && fr.start < this.end)
                || (fr.startIncluded && ((this.startIncluded && fr.start == this.start) || (this.endIncluded && fr.start == this.end)));

        bool endInside = (fr.end > this.start && fr.end < this.end)
                || (fr.endIncluded && ((this.startIncluded && fr.end == this.start) || (this.endIncluded && fr.end == this.end)));

        if (startInside && endInside) return 2;
        if (startInside) return 3;
        if (endInside) return 4;
        if (fr.start <= this.start && fr.end >= this.end) return 5;

        // Reached only when neither end of fr lies inside, so -1 means fr lies wholly before this
        // range.
        if (fr.end <= this.start) return -1;

        return 0;
    }

    public bool IsInRange(float value) {
        if(
            (value > start && value < end)
            || (startIncluded && value == start)
            || (endIncluded && value == end)
        ) return true;
        return false;
    }

    public bool IsHigher(float value) {
        // With end 5 excluded, 5 already counts as higher; with it included, only values above 5
        // do.
        if((!endIncluded && value >= end) || (endIncluded && value > end)) return true;
        return false;
    }

    public bool IsLower(float value) {
        if((!startIncluded && value <= start) || (startIncluded && value < start)) return true;
        return false;
    }
}
