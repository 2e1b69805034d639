/*
 * A noun pictogram's "pictogramIndex" in the AppStruct list Nouns.
 */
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
