// Stands in for the app's own class Noun (missing from the first commit): a noun pictogram's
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
