// Noun: a noun pictogram's
// "pictogramIndex" from the AppStruct list Nouns.
using System;

[Serializable]
public class Noun
{
    public int pictogramIndex;

    public Noun(int pictogramIndex)
    {
        this.pictogramIndex = pictogramIndex;
    }
}
