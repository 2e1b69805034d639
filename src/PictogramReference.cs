/*
 * One node of a view (DataReferenceTree): the pictogram it shows, whether it is visible, and its
 * child references.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PictogramReference : IPictogramElement
{
    public int id;
    public int pictogramID;
    public bool visible = true;
    public List<int> Children = new List<int>();

    public Pictogram GetPictogram()
    {
        Pictogram p;
        Data.pictograms.TryGetValue(pictogramID, out p);
        return p;
    }

    public bool IsPictogram()
    {
        return false;
    }

    public int GetPictogramID()
    {
        return pictogramID;
    }

    public int GetReferenceID()
    {
        return id;
    }
}
